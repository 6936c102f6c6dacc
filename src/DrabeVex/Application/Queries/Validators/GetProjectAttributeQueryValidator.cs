/*
 * Rules for project attribute queries. A lookup by id needs a positive id. The paged manager query
 * needs an attribute code and a defined attribute type. The attributes list checks its optional
 * type only when one is given.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Queries.Validators;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetProjectAttributeByIdValidator : AbstractValidator<GetProjectAttributeByIdQuery>
    {
        public GetProjectAttributeByIdValidator()
        {
            RuleFor(x => x.Id).GreaterThan(0).WithMessage("Id 不正确");
        }
    }

    public class GetProjectAttributeManagerValidator : AbstractValidator<GetProjectAttributeManagerQuery>
    {
        public GetProjectAttributeManagerValidator()
        {
            Include(new PageFilterValidator());
            RuleFor(x => x.AttributeCode).NotEmpty().WithMessage("编码不能为空");
            RuleFor(x => x.AttributeType).Must(t=>
                Enum.IsDefined(typeof(ProjectAttributeType), t)
            ).WithMessage("请指定数据类型");
        }
    }
    public class GetProjectAttributesValidator : AbstractValidator<GetProjectAttributesQuery>
    {
        public GetProjectAttributesValidator()
        {
            // When applies AttrTypeRules only if AttrType has a value, so a query with a null type
            // passes validation.
            When(x => x.AttrType.HasValue, AttrTypeRules);
        }

        private void AttrTypeRules()
        {
            // The nullable value is checked against ProjectAttributeType by its underlying value.
            RuleFor(x => x.AttrType).Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t))
                .WithMessage("请指定数据类型");
        }
    }

}
