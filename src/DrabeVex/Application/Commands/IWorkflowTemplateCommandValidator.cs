/*
 * Checks a workflow template: name and data are required, and receipt-type templates whose steps
 * enable step scoring need score options, with the default score inside their span. Normal steps
 * get their person limits checked. The custom rules run only when Data is non-null, so a null Data
 * is reported once, by the NotNull rule.
 */
using FluentValidation;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public class IWorkflowTemplateCommandValidator : AbstractValidator<IWorkflowTemplate>
{
    public IWorkflowTemplateCommandValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("模板名称不能为空");
        RuleFor(x => x.Data).NotNull().WithMessage("模板数据不能为空");

        // The null-conditional chain compared with true turns a null Data or Steps into false, so
        // this rule is skipped instead of throwing.
        RuleFor(x => x.Data.ScoreOptions)
            .NotEmpty().WithMessage("分值选项不能为空")
            .When(x => x.Type.IsReceiptType() && x.Data?.Steps?.Any(s => s.EnableStepScore) == true);

        // 验证默认分值必须在分值选项范围内
        RuleFor(x => x.Data).Custom((data, ctx) =>
        {
            if (data.ScoreOptions is { Length: > 0 })
            {
                var minScore = data.ScoreOptions.Min();
                var maxScore = data.ScoreOptions.Max();

                // Only the span is checked, not membership: with options {1, 3, 5}, a default of 2
                // passes and 6 fails.
                if (data.DefaultScore < minScore || data.DefaultScore > maxScore)
                {
                    ctx.AddFailure("default_score", $"默认分值 {data.DefaultScore} 不在分值选项范围内");
                }
            }
        }).When(x => x.Type.IsReceiptType() && x.Data is not null);


        RuleFor(x => x.Data)
            .Custom((data, ctx) =>
            {
                var steps = data.Steps?.Where(s => s.Type == WorkflowStepType.Normal);

                if (steps is not null && steps.Any())
                {
                    // ✅ 检查节点人数设置是否合理
                    foreach (var step in steps)
                    {
                        // Each bound check adds its own failure keyed by the step name, so min -1
                        // with max 0 reports two errors, and min 3 with max 2 reports one.
                        if (step.PersonLimit is { } min && step.PersonLimitMax is { } max)
                        {
                            if (min < 0)
                                ctx.AddFailure(step.Name, $"『{step.Name}』节点的数据不正确，最少人数不能小于 0");
                            if (max < 1)
                                ctx.AddFailure(step.Name, $"『{step.Name}』节点的数据不正确，最多人数不能小于 1");
                            if (max < min)
                                ctx.AddFailure(step.Name, $"『{step.Name}』节点的数据不正确，最少人数需小于等于最多人数");
                        }
                        else if (step.PersonLimit is { } minOnly)
                        {
                            if (minOnly < 0)
                                ctx.AddFailure(step.Name, $"『{step.Name}』节点的数据不正确，最少人数不能小于 0");
                        }
                        else if (step.PersonLimitMax is { } maxOnly)
                        {
                            if (maxOnly < 1)
                                ctx.AddFailure(step.Name, $"『{step.Name}』节点的数据不正确，最多人数不能小于 1");
                        }
                    }
                }
            }).When(x => x.Data is not null);
    }
}
