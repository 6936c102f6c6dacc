/*
 * Requires a non-empty task type and a non-null status; an empty but non-null Status still passes.
 */
using DrabeVex.Application.Queries;
using FluentValidation;

namespace DrabeVex.Application.Queries.Validators
{
    public class GetTasksByTypeQueryValidator : AbstractValidator<GetTasksByTypeQuery>
    {
        public GetTasksByTypeQueryValidator()
        {
            RuleFor(x => x.Type).NotEmpty().WithMessage("任务类型不能为空");
            RuleFor(x => x.Status).NotNull().WithMessage("任务状态不能为空");
        }
    }
}
