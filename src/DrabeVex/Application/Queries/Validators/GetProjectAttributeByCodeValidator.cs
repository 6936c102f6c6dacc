/*
 * Rejects a GetProjectAttributeByCodeQuery whose AttrType is not a defined ProjectAttributeType
 * value, such as a cast number outside the enum, or whose Code is empty.
 */
using FluentValidation;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetProjectAttributeByCodeValidator : AbstractValidator<GetProjectAttributeByCodeQuery>
    {
        public GetProjectAttributeByCodeValidator()
        {
            RuleFor(x => x.AttrType).Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t)).WithMessage("请指定数据类型");
            RuleFor(x => x.Code).NotEmpty().WithMessage("编码不能为空");
        }
    }
}
