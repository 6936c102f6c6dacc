/*
 * Validates an approval of a receipt-type audit against the stored audit loaded by Id. The
 * database, sender and logger are resolved from the provider when the validator is constructed and
 * are captured by the rule. Audits of other types pass untouched. Forbidden actions throw
 * PreconditionException with Forbidden: ending directly where the step disallows it, or changing
 * completion data or scores without permission. Failed done or delay checks become ordinary
 * validation failures instead.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using FluentValidation;
using Dapper.Smoothie;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Net;

namespace DrabeVex.Application.Commands.Validators;
public class ReceiptTypeChangeApprovalValidator : AbstractValidator<IApprovalAuditInfo>
{
    public ReceiptTypeChangeApprovalValidator(IServiceProvider provider)
    {
        var db = provider.GetOrCreateService<IDbContext>();
        var sender = provider.GetOrCreateService<ISender>();
        var logger = provider.GetOrCreateService<ILogger<ReceiptTypeChangeApprovalValidator>>();

        RuleFor(x => x)
                .CustomAsync(async (cmd, context, token) =>
                {
                    Action<IEnumerable<(string, string)>> addErrors = errors =>
                    {
                        foreach (var l in errors)
                        {
                            context.AddFailure(l.Item1, l.Item2);
                        }
                    };

                    using var conn = db.GetConnection();
                    var old = await conn.GetAsync<AuditInfo>(cmd.Id);
                    if (old is null)
                    {
                        // A missing audit stops validation with an exception rather than a
                        // validation failure.
                        throw new PreconditionException("待处理的流程不存在", HttpStatusCode.Forbidden);
                    }

                    // Every audit for which IsReceiptType(true) is false returns here with no
                    // failure.
                    if (!old.AuditType.IsReceiptType(true))
                    {
                        return;
                    }

                    var flow = old.Flow;
                    // Reads the current step from the stored flow, not from the flow in the
                    // command.
                    var step = flow.Steps.ElementAt(flow.Current);
                    if (cmd.DirectEndFlow && !step.EnableDirectEndFlow)
                    {
                        throw new PreconditionException($"『{step.Name}』节点审批人不能直接结束流程",
                            HttpStatusCode.Forbidden);
                    }

                    // Permission checks run only when the current step is special and the command
                    // carries Data; otherwise the rule passes here.
                    if (flow.IsCurrentSpecialStep() && cmd?.Data is not null)
                    {
                        var adp = old.Data.GetUserAuditPermission(flow, cmd.UserId);
                        logger.LogInformation("节点审批人{userid}权限: {permission} \n {@flow}",
                            cmd.UserId, adp, flow);
                        if (cmd.Data.AuditData is null)
                        {
                            // Runs before the comparisons below whenever the command arrives
                            // without AuditData, using the submitted flow and the stored
                            // responsible person.
                            cmd.Data.InitAuditData(cmd.Flow, old.ResponsiblePerson);
                        }

                        // Without change permission, the request is refused only when
                        // HasNewAuditData reports a difference from the stored Data.
                        if (!adp.IsCanChange() && cmd.Data.HasNewAuditData(old.Data))
                        {
                            throw new PreconditionException($"『{step.Name}』节点审批人不能修改完成情况",
                                HttpStatusCode.Forbidden);
                        }

                        if (!adp.IsCanScore() && cmd.Data.HasNewAuditScore(old.Data))
                        {
                            throw new PreconditionException($"『{step.Name}』节点审批人不能进行打分",
                                HttpStatusCode.Forbidden);
                        }

                        // Only users who may change completion data get the done or delay check
                        // for the chosen receipt type.
                        if (adp.IsCanChange())
                        {
                            // Any receipt type other than Completed or Delayed keeps this default result.
                            var result = new CheckResultModel();
                            switch (cmd.Data.AuditData.ReceiptType)
                            {
                                case ReceiptCompleteType.Completed:
                                    result = await sender.Send(new CheckIsCanReceiptDoneQuery
                                    {
                                        AuditId = cmd.Id,
                                        CurrentUserId = cmd.UserId
                                    }, token);
                                    break;

                                case ReceiptCompleteType.Delayed:
                                    result = await sender.Send(new CheckIsCanReceiptDelayQuery
                                    {
                                        AuditId = cmd.Id,
                                        CurrentUserId = cmd.UserId,
                                        DelayEndTime = cmd.Data?.AuditData?.DelayEndTime
                                    }, token);
                                    break;
                            }
                            // Failures are added, not thrown, so the approval is rejected with the
                            // query's messages through normal validation.
                            if (!result.IsValid)
                            {
                                addErrors(result.Messages);
                            }
                        }
                    }
                });
    }
}
