/*
 * FluentValidation rules for AddUserPermissionCommand. The user id must be non-empty, and the kind
 * must be a defined PermissionKind value. Only when UserId.IsNullOrWhiteSpace() is false does the
 * validator also ask the user repository, asynchronously, whether that user exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentValidation;
using DrabeVex.Repositories;
using DrabeVex.Security;

namespace DrabeVex.Application.Commands.Validators
{
    public class AddUserPermissionValidator : AbstractValidator<AddUserPermissionCommand>
    {
        private readonly IUserRepository _repo;
        public AddUserPermissionValidator(IUserRepository repo)
        {
            _repo = repo;

            RuleFor(x => x.UserId).NotEmpty()
                .WithMessage("请指定用户");

            // Enum.IsDefined rejects numbers cast into PermissionKind that match no named member.
            RuleFor(x => x.Kind).Must(k => Enum.IsDefined(typeof(PermissionKind), k))
                .WithMessage("请指定用户权限类型");

            When(x => !x.UserId.IsNullOrWhiteSpace(), () =>
            {
                RuleFor(x => x)
                    .MustAsync(UserExistingAsync)
                    .WithMessage(cmd => $"用户{cmd.UserId}不存在");
            });
        }
        private async Task<bool> UserExistingAsync(AddUserPermissionCommand cmd, CancellationToken a)
        {
            var result = await _repo.ExistUserAsync(cmd.UserId);
            return result;
        }
    }
}
