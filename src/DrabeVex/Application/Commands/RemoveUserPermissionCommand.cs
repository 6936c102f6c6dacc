/*
 * MediatR request that removes one permission from a user, with a validator for all three fields.
 */
using MediatR;
using DrabeVex.Security;
using FluentValidation;

namespace DrabeVex.Application.Commands;

public class RemoveUserPermissionCommand : IRequest<CommandResult>
{
    public string UserId { get; set; } = null!;

    public PermissionKind Kind { get; set; }

    public int Value { get; set; }
}

public class RemoveUserPermissionCommandValidator : AbstractValidator<RemoveUserPermissionCommand>
{
    public RemoveUserPermissionCommandValidator()
    {
        RuleFor(x => x.UserId).NotEmpty().WithMessage("请指定用户");
        // NotEmpty on an enum fails for the enum's default value, so the kind whose underlying
        // value is zero is rejected.
        RuleFor(x => x.Kind).NotEmpty().WithMessage("请指定用户权限类型");
        // Zero and negative values fail; 1 passes.
        RuleFor(x => x.Value).GreaterThan(0).WithMessage("请指定用户权限");
    }
}
