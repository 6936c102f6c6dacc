/*
 * Validates a request to add project attribute managers: the shared user-ID list rules are merged
 * in, the attribute code and type must be present and valid, and only then is the repository asked
 * whether that code exists.
 */
using FluentValidation;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Validators
{
    public class AddProjectAttributeManagerValidator : AbstractValidator<AddProjectAttributeManagerCommand>
    {
        public AddProjectAttributeManagerValidator(ISender sender, IProjectRepository repo)
        {
            // Include merges IUserIdListValidator's rules into this validator, so their failures
            // are reported together with these.
            Include(new IUserIdListValidator(sender));


            RuleFor(x => x.AttributeCode)
                .NotEmpty().WithMessage("请指定编码");

            RuleFor(x => x.AttributeType)
            .Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t))
            .WithMessage("请指定数据类型");

            // 当 Type 是有效枚举且编码不为空时才检查属性是否存在
            When(x => Enum.IsDefined(typeof(ProjectAttributeType), x.AttributeType) && !x.AttributeCode.IsNullOrWhiteSpace(), () =>
            {

                // 检查属性是否存在
                RuleFor(x => x)
                    .MustAsync((x, token) => repo.ExistProjectAttributeByCodeAsync(x.AttributeCode))
                    .WithMessage(cmd => cmd.AttributeCode + "不存在");
            });
        }
    }
}
