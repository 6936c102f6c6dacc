/*
 * FluentValidation rules for organization queries. A child lookup needs a parent org number. Each
 * of the three queries that take an array of org numbers requires that array to be non-null and
 * non-empty, and the users query also takes the shared paging rules.
 */
using FluentValidation;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetChildrenOrganizationValidator : AbstractValidator<GetChildrenOrganizationQuery>
    {
        public GetChildrenOrganizationValidator()
        {
            RuleFor(x => x.ParentOrgNumber).NotEmpty().WithMessage("请指定父组织");
        }
    }

    public class GetOrganizationUsersCountValidator : AbstractValidator<GetOrganizationUsersCountQuery>
    {
        public GetOrganizationUsersCountValidator()
        {
            //部门编码不为空
            RuleLevelCascadeMode = CascadeMode.Stop;
            RuleFor(x => x.OrgNumbers).NotNull().WithMessage("部门编码不能为空");
            // RuleLevelCascadeMode.Stop only halts within one rule chain, and these are two
            // separate rules. So a null array fails both rules and gets the same message twice,
            // while an empty array fails only this one.
            RuleFor(x => x.OrgNumbers).Must(orgNumbers => orgNumbers?.Length > 0).WithMessage("部门编码不能为空");
        }
    }

    public class GetOrganizationUsersValidator : AbstractValidator<GetOrganizationUsersQuery>
    {
        public GetOrganizationUsersValidator()
        {
            //部门编码不为空
            RuleLevelCascadeMode = CascadeMode.Stop;
            // Include merges the paging rules from PageFilterValidator into this validator, so
            // they run alongside the org number rules.
            Include(new PageFilterValidator());
            RuleFor(x => x.OrgNumbers).NotNull().WithMessage("部门编码不能为空");
            RuleFor(x => x.OrgNumbers).Must(orgNumbers => orgNumbers?.Length > 0).WithMessage("部门编码不能为空");
        }
    }

    public class GetOrgNumberAndChildOrgNumberValidator : AbstractValidator<GetOrgNumberAndChildOrgNumberQuery>
    {
        public GetOrgNumberAndChildOrgNumberValidator()
        {
            //部门编码不为空
            RuleLevelCascadeMode = CascadeMode.Stop;
            RuleFor(x => x.OrgNumbers).NotNull().WithMessage("部门编码不能为空");
            RuleFor(x => x.OrgNumbers).Must(orgNumbers => orgNumbers?.Length > 0).WithMessage("部门编码不能为空");
        }
    }

}
