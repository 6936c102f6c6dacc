/*
 * Checks an AdminChangePasswordCommand: the password must be non-empty and 6 to 30 characters
 * long. The confirmation must equal the password, but it is compared only when
 * IsNotNullAndWhiteSpace holds for the password.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class AdminUpdatePasswordValidator : AbstractValidator<AdminChangePasswordCommand>
    {
        public AdminUpdatePasswordValidator()
        {
            RuleFor(x => x.Password).NotEmpty().WithMessage("密码不能为空");
            RuleFor(x => x.Password).Length(6, 30).WithMessage("密码长度最少6位，最长30位");

            When(x => x.Password.IsNotNullAndWhiteSpace(), () =>
            {
                RuleFor(x => x.ConfirmPassword).Equal(x => x.Password).WithMessage("确认密码与密码不一致");
            });
        }
    }
}
