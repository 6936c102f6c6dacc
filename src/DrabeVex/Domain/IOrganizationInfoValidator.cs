/*
 * FluentValidation rules for IOrganizationInfo: OrgNumber and OrgName must each be non-null and
 * not blank.
 */
using FluentValidation;

namespace DrabeVex.Domain
{
    public class IOrganizationInfoValidator : AbstractValidator<IOrganizationInfo>
    {
        public IOrganizationInfoValidator()
        {
            RuleFor(x => x.OrgNumber).NotEmpty().WithMessage("部门编码不能为空");
            RuleFor(x => x.OrgName).NotEmpty().WithMessage("部门名称不能为空");
        }
    }
}
