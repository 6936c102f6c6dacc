/*
 * Validates an ApproveCommand with the shared IAuditInfoCommandValidator rules, then step checks
 * on the submitted flow, then the receipt-type checks in ReceiptTypeChangeApprovalValidator.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 审批命令验证器
/// </summary>
public class ApproveCommandValidator : AbstractValidator<ApproveCommand>
{
    public ApproveCommandValidator(IServiceProvider provider)
    {
        RuleLevelCascadeMode = CascadeMode.Stop;

        Include(new IAuditInfoCommandValidator());

        When(x => x.Flow?.Steps is not null, () =>
        {
            // Only steps that are normal and not yet approved must have at least one person;
            // approved steps and other step kinds are skipped.
            RuleForEach(x => x.Flow.Steps)
                .Where(x => x.IsNormalStep() && !x.IsApproved())
                .Must(item => item.Persons.Count > 0)
                .WithMessage("除开始节点外，其他节点审批人均不能为空");
            When(x => x.DirectEndFlow, () =>
            {
                // The submitted flow's step at index Current must allow ending the flow directly.
                RuleFor(x => x.Flow)
                    .Must(flow => flow.Steps.ElementAt(flow.Current).EnableDirectEndFlow)
                    .WithMessage("当前节点不能直接结束流程");
            });
        });

        Include(new ReceiptTypeChangeApprovalValidator(provider));
    }
}
