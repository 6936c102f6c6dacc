/*
 * Validates linking audits to the receipt audit named by AuditId, using one async custom rule that
 * loads the current and linked audits from the database. The checks run in a fixed order. The
 * first failing group adds its failures and returns, so later checks report nothing. Projects
 * still being changed are found with a MediatR query. The last per-audit checks use
 * CheckIsCanReceiptDoneQuery or CheckIsCanReceiptDelayQuery, depending on the command's Type. A
 * missing current audit throws PreconditionException instead of adding a failure.
 */
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using Dapper.Smoothie;
using FluentValidation;
using DrabeVex.Database;
using MediatR;

namespace DrabeVex.Application.Commands.Validators;

public class ConnectReceiptValidator : AbstractValidator<ConnectReceiptCommand>
{
    public ConnectReceiptValidator(IDbContext db, ISender sender)
    {
        RuleLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x)
            .CustomAsync(async (cmd, context, token) =>
            {
                var auditIds = cmd.ConnectedAuditIds;

                // Turns (property name, message) pairs into failures on the shared validation
                // context.
                Action<IEnumerable<(string, string)>> addErrors = errors =>
                {
                    foreach (var l in errors)
                    {
                        context.AddFailure(l.Item1, l.Item2);
                    }
                };

                // One connection serves every read in this rule and is disposed when the lambda
                // ends.
                using var conn = db.GetConnection();
                var current = await conn.GetAsync<AuditInfo>(cmd.AuditId);
                if (current == null)
                {
                    throw new PreconditionException($"流程 『{cmd.AuditId}』 不存在");
                }

                // The receipt audit itself must still be unsubmitted, or linking is refused with
                // its status description.
                if (!current.Status.IsUnSubmitted())
                {
                    context.AddFailure(cmd.AuditId, $"流程『{current.Title}{current.Status.GetDescription()}, 不能关联回执");
                    return;
                }

                // This runs before the empty-list return, so a null auditIds is tolerated here.
                if (auditIds?.Contains(cmd.AuditId) == true)
                {
                    context.AddFailure(cmd.AuditId, "当前流程不能关联自身");
                    return;
                }

                // An empty or null link list needs none of the per-task checks below, so it passes.
                if (auditIds == null || auditIds.Length == 0)
                    return;

                // Loads every linked audit in one query; an id with no matching row simply has no
                // entry in audits.
                var audits = await conn.QueryAsync<AuditInfo>("select * from audit_info where id=ANY(@Ids)", new { Ids = auditIds });
                // Takes the linked audits' project keys plus the current one, so a change in
                // progress on either side blocks the link.
                var projIds = audits
                    .Select(ai => ai.DataKey)
                    .Append(current.DataKey)
                    .ToArray();
                var changingIds = (await sender.Send(new GetChangingProjectsQuery(projIds), token)).ToHashSet();
                if (changingIds.Count > 0)
                {

                    // Reports each audit whose DataKey came back as changing, the current one
                    // included, using that DataKey as the property name.
                    var errs = audits.Append(current)
                        .Where(ai => changingIds.Contains(ai.DataKey))
                        .Select(p =>
                        {
                            var proj = p.Data.Projects.First();
                            return (p.DataKey, $"项目『{p.Title}』处于变更中, 不能关联回执");
                        });
                    addErrors(errs);
                    return;
                }

                var notSubmiteds = audits.Where(ai => !ai.Status.IsUnSubmitted());
                if (notSubmiteds.Any())
                {
                    addErrors(notSubmiteds.Select(item => (item.Id, $"流程『{item.Title}{item.Status.GetDescription()}, 不能关联回执")));
                    return;
                }

                // An audit already linked to this same receipt is allowed, so submitting the same
                // set again passes this check.
                var isConnectedInfos = audits.Where(ai => ai.IsConnected && ai.ConnectReceiptId != cmd.AuditId);
                if (isConnectedInfos.Any())
                {
                    addErrors(isConnectedInfos.Select(item => (item.Id, $"项目『{item.Title}』已被其他回执流程关联, 请先取消关联")));
                    return;
                }

                // Every linked audit must have the command's user as its ResponsiblePerson.
                var noPerson = audits.Where(ai => ai.ResponsiblePerson != cmd.UserId);
                if (noPerson.Any())
                {
                    addErrors(noPerson.Select(item => (item.Id, $"项目『{item.Title}』责任人不匹配, 只能关联本人的回执任务")));
                    return;
                }


                // The current audit comes first, so its failure is the one reported when several
                // audits would fail.
                var newIds = audits.Select(ai => ai.Id)
                    .Prepend(current.Id);

                // Any other Type skips the per-audit checks, so the link passes once the earlier
                // checks do.
                if (cmd.Type == ReceiptCompleteType.Completed)
                {
                    // Completed excludes projects by Id, while Delayed below uses Puid, so each query
                    // gets its own kind of key.
                    var escapeIds = audits
                        .SelectMany(p => p.Data.Projects.Select(a => a.Id))
                        .Append(current.Data.Projects.First().Id).ToArray();
                    // Stops at the first audit whose check fails and reports only that result's
                    // messages.
                    foreach (var aid in newIds)
                    {
                        var result = await sender.Send(new CheckIsCanReceiptDoneQuery
                        {
                            AuditId = aid,
                            CurrentUserId = cmd.UserId,
                            EscapeProjectIds = escapeIds
                        }, token);
                        if (!result.IsValid)
                        {
                            addErrors(result.Messages);
                            return;
                        }
                    }
                }
                else if (cmd.Type == ReceiptCompleteType.Delayed)
                {
                    var escapeIds = audits
                        .SelectMany(p => p.Data.Projects.Select(a => a.Puid))
                        .Prepend(current.Data.Projects.First().Puid).ToArray();
                    foreach (var aid in newIds)
                    {
                        var result = await sender.Send(new CheckIsCanReceiptDelayQuery
                        {
                            AuditId = aid,
                            CurrentUserId = cmd.UserId,
                            DelayEndTime = cmd.DelayEndTime,
                            EscapeProjectIds = escapeIds
                        }, token);
                        if (!result.IsValid)
                        {
                            addErrors(result.Messages);
                            return;
                        }
                    }
                }

            });
    }
}
