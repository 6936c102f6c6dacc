/*
 * Validates a permission update. The user and the permission list are required, then one async
 * rule checks the permission kinds and that the user exists, reporting the first problem through
 * the {msg} placeholder.
 */
using DrabeVex.Repositories;
using DrabeVex.Security;
using System.Linq;

namespace DrabeVex.Application.Commands.Validators;

public class UpdateUserPermissionsValidator : AbstractValidator<UpdateUserPermissionsCommand>
{
    public UpdateUserPermissionsValidator(IUserRepository repo)
    {
        RuleFor(x => x.UserId)
            .NotEmpty()
            .WithMessage("请指定用户");
        RuleFor(x => x.PermissionModels)
            .NotEmpty()
            .WithMessage("请指定权限");
        // Guards the async rule so that it never receives a null list or a blank user id.
        When(x => !x.UserId.IsNullOrWhiteSpace() && x.PermissionModels != null, () =>
        {
            RuleFor(x => x.PermissionModels)
                .MustAsync(async (cmd, models, context, _) =>
                {
                    // Duplicates collapse here: kinds A, A, B give two distinct kinds, and that
                    // number must equal the count of Constants.PemissionKindSets.
                    var kinds = models.Select(m => m.Kind).Distinct();
                    if (kinds.Count() != Constants.PemissionKindSets.Count())
                    {
                        context.MessageFormatter.AppendArgument("msg", "权限数量不符合要求");
                        return false;
                    }
                    var wrongKinds = new List<PermissionKind>();
                    foreach (var kind in kinds)
                    {
                        // Catches numeric values cast to PermissionKind that name no member; all
                        // such values are gathered and listed in one message.
                        if (!Enum.IsDefined(typeof(PermissionKind), kind))
                        {
                            wrongKinds.Add(kind);
                        }
                    }
                    if (wrongKinds.Count > 0)
                    {
                        context.MessageFormatter.AppendArgument("msg", $"权限{string.Join(',', wrongKinds)}不存在");
                        return false;
                    }
                    // The database lookup runs only after the in-memory checks have passed.
                    if (!await repo.ExistUserAsync(cmd.UserId))
                    {
                        context.MessageFormatter.AppendArgument("msg", $"用户{cmd.UserId}不存在");
                        return false;
                    }
                    return true;
                })
                .WithMessage("{msg}");
        });
    }
}
