/*
 * Requires both the user id and the role of an AddUserRoleCommand to be non-empty, each with its
 * own message.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class AddUserRoleValidator : AbstractValidator<AddUserRoleCommand>
    {
        public AddUserRoleValidator()
        {
            RuleFor(x => x.UserId).NotEmpty()
                .WithMessage("必须指定用户");
            RuleFor(x => x.Role).NotEmpty()
                .WithMessage("必须指定角色");
        }
    }
}
