/*
 * Checks a request to remove a project attribute manager with local checks only: user, attribute
 * code and a defined attribute type, with no repository lookup.
 */
using FluentValidation;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Commands.Validators
{
    public class RemoveProjectAttributeManagerValidator : AbstractValidator<RemoveProjectAttributeManagerCommand>
    {
        public RemoveProjectAttributeManagerValidator()
        {
            // 基本的非空校验
            RuleFor(x => x.UserId)
                .NotEmpty().WithMessage("请指定用户");

            RuleFor(x => x.AttributeCode)
                .NotEmpty().WithMessage("请指定属性编码");

            // A number cast into the enum that matches no named member fails here.
            RuleFor(x => x.AttributeType)
                .Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t)).WithMessage("请指定项目属性类型");
        }
    }
}
