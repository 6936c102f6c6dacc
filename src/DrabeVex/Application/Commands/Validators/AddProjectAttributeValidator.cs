/*
 * Validates a new project attribute: the type must be a defined ProjectAttributeType, and only
 * then are name and code required and the repository checked that no attribute of that type
 * already uses the code, with the lookup skipped for a blank code so it reports a single message.
 */
using FluentValidation;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Commands.Validators
{
    public class AddProjectAttributeValidator : AbstractValidator<AddProjectAttributeCommand>
    {
        public AddProjectAttributeValidator(IProjectRepository repo)
        {
            // An undefined type suppresses every other message, since the rules after it run only
            // for a defined type.
            RuleFor(x => x.Type)
            .Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t))
                    .WithMessage("请指定数据类型");

            // 当 Type 是有效枚举时才执行名称和编码的校验
            When(x => Enum.IsDefined(typeof(ProjectAttributeType), x.Type), () =>
            {

                // 1. 名称不能为空
                RuleFor(x => x.Name)
                    .NotEmpty().WithMessage("名称不能为空");

                // 2. 编码不能为空
                RuleFor(x => x.Code)
                    .NotEmpty().WithMessage("编码不能为空");


                // 3. 检查是否已经存在相同编码的属性
                RuleFor(x => x)
                    .MustAsync(async (x, token) => (await repo.GetProjectAttributeAsync(x.Type, x.Code)) == null)
                    .When(x => !x.Code.IsNullOrWhiteSpace())
                    .WithMessage(cmd => $"编码为{cmd.Code}的{cmd.Type.GetDescription()}已经存在");
            });
        }
    }
}
