/*
 * FluentValidation rules for IUserInfo: UserId and Name must each be non-null and not blank.
 */
using FluentValidation;

namespace DrabeVex.Domain
{
    public class IUserInfoValidator : AbstractValidator<IUserInfo>
    {
        public IUserInfoValidator()
        {
            RuleFor(x => x.UserId).NotEmpty().WithMessage("账号不能为空");
            RuleFor(x => x.Name).NotEmpty().WithMessage("姓名不能为空");
        }
    }
}
