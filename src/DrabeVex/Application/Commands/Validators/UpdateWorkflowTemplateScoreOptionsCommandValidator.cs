/*
 * Validates new score options for a workflow template: the option list must be non-empty and the
 * default score must lie between its smallest and largest values.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class UpdateWorkflowTemplateScoreOptionsCommandValidator : AbstractValidator<UpdateWorkflowTemplateScoreOptionsCommand>
    {
        public UpdateWorkflowTemplateScoreOptionsCommandValidator()
        {
            RuleFor(x => x.ScoreOptions)
               .NotEmpty().WithMessage("分值选项不能为空");

            // 校验 DefaultScore 是否在选项范围内
            RuleFor(x => x)
                .Custom((cmd, ctx) =>
                {
                    // A null or empty list is already reported by the rule above, and Min/Max
                    // would fail on it.
                    if (cmd.ScoreOptions == null || cmd.ScoreOptions.Length == 0)
                    {
                        return;
                    }

                    int min = cmd.ScoreOptions.Min();
                    int max = cmd.ScoreOptions.Max();

                    // Only the bounds are checked, so with options 1, 3 and 5 a default of 2
                    // passes.
                    if (cmd.DefaultScore < min || cmd.DefaultScore > max)
                    {
                        ctx.AddFailure(
                            "default_score",
                            $"默认分值 {cmd.DefaultScore} 不在分值选项范围内"
                        );
                    }
                });
        }
    }
}
