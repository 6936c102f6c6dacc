/*
 * Validates the receipt part of an audit submission and, for audits with no connected IDs, whether
 * the project may be receipted at all. The field rules run only when ReceiptData exists, and a
 * delay end time is required only for Delayed receipts. The custom rule first rejects projects
 * that are mid-change. It then sends a completion or delay check query through the mediator,
 * chosen by CompleteType, and turns each returned message into a failure.
 */
using FluentValidation;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace DrabeVex.Application.Commands.Validators;

public class ProjectReceiptValidator : AbstractValidator<ISubmitAuditInfo>
{
    public ProjectReceiptValidator(IServiceProvider provider)
    {
        // With rule-level Stop, each rule halts at its first failing validator. For example, a
        // null CompleteType reports only the NotNull message.
        RuleLevelCascadeMode = CascadeMode.Stop;
        var db = provider.GetOrCreateService<IDbContext>();
        var sender = provider.GetOrCreateService<ISender>();
        var logger = provider.GetOrCreateService<ILogger<ProjectReceiptValidator>>();


        RuleFor(x => x.Data.ReceiptData).NotNull().WithMessage("回执数据不能为空");
        When(x => x.Data.ReceiptData != null, () =>
        {
            RuleFor(x => x.Data.ReceiptData.CompleteType).NotNull().WithMessage("完成情况不能为空");
            RuleFor(x => x.Data.ReceiptData.ReceiptExplain).NotEmpty().WithMessage("回执说明不能为空");
            When(x => x.Data.ReceiptData.CompleteType == ReceiptCompleteType.Delayed, () =>
            {
                RuleFor(x => x.Data.ReceiptData.DelayEndTime).NotNull().WithMessage("延期时间不能为空");
            });
        });
        // A null ConnectedAuditIds makes the comparison null-versus-0, which is false. So only a
        // non-null, empty array runs this rule.
        When(x => x.ConnectedAuditIds?.Length == 0, () =>
        {
            RuleFor(x => x).CustomAsync(async (cmd, context, token) =>
            {
                var project = cmd.Data.Projects.First();
                if (await sender.Send(new GetProjectIsChangingQuery(project.Puid), token))
                {
                    // The failure is keyed by the project's Puid, and the early return skips the
                    // completion or delay checks.
                    context.AddFailure(project.Puid, "『" + project.Title + "』处于变更流程中，不能回执");
                    return;
                }

                // For any CompleteType other than Completed or Delayed, or none, this new
                // CheckResultModel is kept, and its own IsValid decides the outcome.
                var result = new CheckResultModel();

                if (cmd.Data.ReceiptData?.CompleteType != null)
                {
                    switch (cmd.Data.ReceiptData.CompleteType)
                    {
                        case ReceiptCompleteType.Completed:
                            result = await sender.Send(new CheckIsCanReceiptDoneQuery()
                            {
                                AuditId = cmd.Id,
                                CurrentUserId = cmd.UserId
                            }, token);
                            break;
                        case ReceiptCompleteType.Delayed:
                            result = await sender.Send(new CheckIsCanReceiptDelayQuery()
                            {
                                AuditId = cmd.Id,
                                CurrentUserId = cmd.UserId,
                                DelayEndTime = cmd.Data?.ReceiptData?.DelayEndTime,
                            }, token);
                            break;
                    }
                }

                if (!result.IsValid)
                {
                    foreach (var message in result.Messages)
                    {
                        // Each message becomes a separate failure, named by the projectId it
                        // carries.
                        context.AddFailure(message.projectId, message.message);
                    }
                }
            });
        });
    }

}
