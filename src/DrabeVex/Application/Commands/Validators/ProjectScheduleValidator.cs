/*
 * Requires schedule info on an audit submission and, only when it is present, a non-empty receipt
 * remark. Rule-level Stop ends each rule at its first failure.
 */
using FluentValidation;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Validators;

public class ProjectScheduleValidator : AbstractValidator<ISubmitAuditInfo>
{
    public ProjectScheduleValidator()
    {
        RuleLevelCascadeMode = CascadeMode.Stop;

        RuleFor(x => x.Data.ScheduleInfo).NotNull().WithMessage("回执数据不能为空");
        When(x => x.Data.ScheduleInfo != null, () =>
        {
            RuleFor(x => x.Data.ScheduleInfo.ReceiptRemark).NotEmpty().WithMessage("回执说明不能为空");

        });
    }

}
