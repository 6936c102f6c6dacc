/*
 * Applies the same password rules as AdminUpdatePasswordValidator: non-empty, 6 to 30 characters,
 * and a matching confirmation checked only when IsNotNullAndWhiteSpace holds for the password. It
 * also requires a non-empty old password.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class ChangePasswordValidator : AbstractValidator<ChangePasswordCommand>
    {
        public ChangePasswordValidator()
        {
            RuleFor(x => x.Password).NotEmpty().WithMessage("密码不能为空");
            RuleFor(x => x.Password).Length(6, 30).WithMessage("密码长度最少6位，最长30位");

            When(x => x.Password.IsNotNullAndWhiteSpace(), () =>
            {
                RuleFor(x => x.ConfirmPassword).Equal(x => x.Password).WithMessage("确认密码与密码不一致");
            });

            RuleFor(x => x.OldPassword).NotEmpty().WithMessage("密码不能为空");
        }
    }
}
