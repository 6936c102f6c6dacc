/*
 * Validates CreateAccountCommand field by field. The account must be non-empty, at least 2
 * characters long and pass IsValidNo. The user id must be non-empty and at least 2 characters. The
 * password must be non-empty and 6 to 30 characters, and the confirmation must equal it.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class CreateAccountValidator : AbstractValidator<CreateAccountCommand>
    {
        public CreateAccountValidator()
        {
            RuleFor(x => x.Account).NotEmpty().WithMessage("账号不允许为空");
            RuleFor(x => x.Account).MinimumLength(2).WithMessage("账号必须两位字符以上");
            RuleFor(x => x.Account).Must(x => x.IsValidNo()).WithMessage("账号只能由小写字母、数字、中划线(-)、下划线(_) 组成");

            RuleFor(x => x.UserId).NotEmpty().WithMessage("用户ID不允许为空");
            RuleFor(x => x.UserId).MinimumLength(2).WithMessage("用户ID必须两位字符以上");

            RuleFor(x => x.Password).NotEmpty().WithMessage("密码不允许为空");
            RuleFor(x => x.Password).Length(6, 30).WithMessage("密码长度最少6位，最长30位");
            RuleFor(x => x.ConfirmPassword).Equal(x => x.Password).WithMessage("确认密码与密码不一致");
        }
    }
}
