/*
 * FluentValidation rules for any IAuditInfo request. Id and UserId must be non-empty. When flow
 * steps are sent, each normal step needs a person and no step may repeat.
 */
using FluentValidation;

using System.Linq;

namespace DrabeVex.Application.Commands
{
    public class IAuditInfoCommandValidator : AbstractValidator<IAuditInfo>
    {
        public IAuditInfoCommandValidator()
        {
            RuleFor(x => x.Id).NotEmpty().WithMessage("工作流 ID 不能为空");
            RuleFor(x => x.UserId).NotEmpty().WithMessage("用户 ID 不能为空");

            // Skipped when Flow or Steps is null, so a request without flow data is checked on Id
            // and UserId alone.
            When(x => x.Flow?.Steps is not null, () =>
            {
                // Only steps for which IsNormalStep returns true must have at least one entry in
                // Persons.
                RuleForEach(x => x.Flow.Steps).Where(x => x.IsNormalStep()).Must(item => item.Persons.Any())
                   .WithMessage("除开始节点外，其他节点审批人均不能为空");

                RuleFor(x => x.Flow).Must((a, flow, context) =>
                {
                    var duplicates = flow.GetDuplicatedSteps();
                    if (duplicates.Length > 0)
                    {
                        var msg = string.Join(",", duplicates);
                        // The joined duplicate names fill the {msg} placeholder; for example,
                        // duplicates A and B appear as "A,B" inside the message.
                        context.MessageFormatter.AppendArgument("msg", "审批节点" + msg + "有重复");
                        return false;
                    }
                    return true;
                }).WithMessage("{msg}");
            });
        }
    }
}
