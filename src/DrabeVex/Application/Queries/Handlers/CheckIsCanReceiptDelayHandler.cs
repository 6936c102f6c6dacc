/*
 * Checks whether a receipt workflow's requested delay end date is acceptable and returns either
 * success or error text in a CheckResultModel. Handle loads the audit, rejects a missing date,
 * lets non-receipt audit types pass, and refuses when the main project or its parent is in a
 * change process. It then gathers the connected receipt workflows, whose project puids plus any
 * ids in the request form a skip list, and runs CheckProjectIsCanDelay for the main project and
 * for each connected one. Most checks stop at the first failure, but the changing-projects check
 * over the skip list reports every changing id at once.
 */
using System.Data;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace DrabeVex.Application.Queries.Handlers;

public class CheckIsCanReceiptDelayHandler : IRequestHandler<CheckIsCanReceiptDelayQuery, CheckResultModel>
{
    private readonly IDbContext _db;
    private readonly ISender  _sender;
    private readonly ILogger<CheckIsCanReceiptDelayHandler> _logger;

    public CheckIsCanReceiptDelayHandler(IDbContext db, ISender sender, ILogger<CheckIsCanReceiptDelayHandler> logger)
    {
        _db = db;
        _sender = sender;
        _logger = logger;
    }

    public async Task<CheckResultModel> Handle(CheckIsCanReceiptDelayQuery request, CancellationToken cancellationToken)
    {
        var wf = await _db.GetConnection().GetAsync<AuditInfo>(request.AuditId);

        if (!request.DelayEndTime.HasValue)
        {
            return CheckResultModel.NewError(request.AuditId, "延期完成时间不能为空");
        }

        // Audit types that are not receipts need no delay check and succeed at once.
        if (!wf.AuditType.IsReceiptType(false))
        {
            return CheckResultModel.Success();
        }
        
        
        // Only the first project in the audit's data is treated as the main project.
        var project = wf.Data.Projects.FirstOrDefault();
        
        _logger.LogInformation("当前 {puid}-{time}", project.Puid, project.FinalEndOn.ToDateString());

        if (project.ParentPuid.IsNotNullAndWhiteSpace())
        {
            var isParentChanging = await _sender.Send(new GetProjectIsChangingQuery(project.ParentPuid), cancellationToken);
            if (isParentChanging)
            {
                // The parent's title is read from the changing-project view, filtered to
                // audit_type 11 and non-deleted rows, only to name it in the error.
                var parentTitle = await  _db.GetConnection().ExecuteScalarAsync<string>(
                    "select title from vw_changing_project where puid = @Puid and audit_type = 11 and is_deleted = false limit 1",
                    new  { Puid = project.ParentPuid});
                return CheckResultModel.NewError(wf.Id, $"项目『{project.Title}』的父项目『{parentTitle}』处于变更流程中，不能回执");
            }
        }
        
        var isChanging = await _sender.Send(new GetProjectIsChangingQuery(wf.DataKey), cancellationToken);
        if (isChanging)
        {
            return CheckResultModel.NewError(wf.Id, $"项目『{project.Title}』处于变更流程中，不能回执");
        }

        var connectProjects = await _sender.Send(new GetConnectedReceiptWorkflowsQuery(wf.Id), cancellationToken);

        // Puids in this list are skipped by the parent end-date comparison in
        // CheckProjectIsCanDelay, and the same list is queried for changing projects below.
        var escapeParentIds = connectProjects.Select(p => p.ProjectPuid).ToArray();
        if(request.EscapeProjectIds?.Any()==true) escapeParentIds = escapeParentIds.Concat(request.EscapeProjectIds).ToArray();
        
        var msg = await CheckProjectIsCanDelay(project.ParentPuid, project.FinalEndOn, request.DelayEndTime, escapeParentIds, wf.Id);
        
        if (msg.IsNotNullAndWhiteSpace())
        {
            return CheckResultModel.NewError(wf.Id, msg);
        }

        // Maps puid to title so changing ids can be shown by name. A changing id that is neither
        // the main project nor a connected one is shown by its id.
        var receiptDict = new Dictionary<string, string> { { wf.DataKey, project.Title } };
        if (connectProjects?.Any() == true)
        {
            foreach (var item in connectProjects)
            {
                receiptDict[item.ProjectPuid] = item.ProjectTitle;
            }

            // This query runs only when connected workflows exist, so a lone receipt never reaches
            // it.
            var changingIds = await _sender.Send(new GetChangingProjectsQuery(escapeParentIds), cancellationToken);

            if (changingIds.Length > 0)
            {
                var titles = changingIds.Select(r => receiptDict.TryGetValue(r, out var t) ? t : r);
                return CheckResultModel.NewErrors(titles.Select(title =>
                    (wf.Id, $"项目『{title}』在变更流程中，不能回执")));
            }

            foreach (var model in connectProjects)
            {
                // Each connected project is checked against its own parent and end date with the
                // shared skip list, and its title is prefixed to any message.
                var connectMsg = await CheckProjectIsCanDelay(model.ParentProjectPuid, model.FinalEndOn, request.DelayEndTime,escapeParentIds,wf.Id);

                if (connectMsg.IsNotNullAndWhiteSpace())
                {
                    return CheckResultModel.NewError(wf.Id, $"项目『{model.ProjectTitle}』{connectMsg}");
                }
            }
        }

        return CheckResultModel.Success();
    }

    /// <summary>
    /// Returns an empty string when the date is acceptable, otherwise the first reason it is not.
    /// The date must differ from finalEndOn and be no earlier than the later of today and
    /// finalEndOn. For example, if finalEndOn is five days after today, minDate is finalEndOn, so a
    /// date one day before it fails and one day after it passes. Handle rejects a null delayEndTime
    /// before calling this.
    /// </summary>
    private async Task<string> CheckProjectIsCanDelay(string? parentPuid, NodaTime.LocalDate finalEndOn, NodaTime.LocalDate? delayEndTime,string[] escapeParentIds, string auditId = "")
    {

        // Today comes from the server's local clock.
        var now = LocalDate.FromDateTime(DateTime.Now);
        var minDate = now > finalEndOn ? now : finalEndOn;
        if (finalEndOn ==delayEndTime)
        {
            return $"延期完成时间 {delayEndTime.ToDateString("yyyy-MM-dd")} 不能和当前完成时间相同";
        }
        if (minDate > delayEndTime)
        {
            return $"延期完成时间 {delayEndTime.ToDateString("yyyy-MM-dd")} 不能早于 {minDate.ToDateString("yyyy-MM-dd")}";
        }

        if (parentPuid.IsNotNullAndWhiteSpace() && !escapeParentIds.Contains(parentPuid))
        {
            // With an audit id, the parent's end date is first read from this audit's row in the
            // changing-project view, using delay_on when is_delayed is set and end_on otherwise,
            // with project-change audits left out. If that read gives null, or there is no audit
            // id, project.final_end_on is used.
            var parentEndTime = auditId.IsNotNullAndWhiteSpace()? await _db.GetConnection().ExecuteScalarAsync<LocalDate?>(
                    "select (case when is_delayed then delay_on else end_on end) from vw_changing_project where puid=@Puid and audit_type != @Change and audit_id=@AuditId",
                    new
                    {
                        Puid=parentPuid, Change=AuditType.ProjectChange, AuditId=auditId
                    })?? await _db.GetConnection().ExecuteScalarAsync<LocalDate>(
                    "select final_end_on from project where puid=@Puid",
                    new { Puid=parentPuid }):
                await _db.GetConnection().ExecuteScalarAsync<LocalDate>(
                    "select final_end_on from project where puid=@Puid",
                    new { Puid=parentPuid });
                    
            if (delayEndTime > parentEndTime)
            {
                var title = await  _db.GetConnection().ExecuteScalarAsync<string>("select title from project where puid = @Puid", new  { Puid=parentPuid});
                return $"延期完成时间 {delayEndTime.ToDateString("yyyy-MM-dd")} 不能超过父项目『{title}』的完成时间 {parentEndTime.ToDateString("yyyy-MM-dd")}";
            }
        }

        return string.Empty;
    }
}
