/*
 * Checks whether a receipt workflow's projects may be marked done by making sure none of their
 * sub-projects is still open. Handle loads the audit, lets non-receipt types pass, and builds a
 * skip list from the connected receipt projects, the main project and any ids in the request.
 * CheckIsCanReceiptDone runs for the main project and then for each connected project with that
 * shared list. The first message it returns becomes the error, keyed by that project's puid.
 */
using System.Data;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Database.Application;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Queries.Handlers;

public class GetIsCanReceiptDoneHandler: IRequestHandler<CheckIsCanReceiptDoneQuery, CheckResultModel>
{
    private readonly IDbContext _db;
    private readonly ISender  _sender;
    private readonly ILogger<GetIsCanReceiptDoneHandler>  _logger;

    public GetIsCanReceiptDoneHandler(IDbContext db, ISender sender, ILogger<GetIsCanReceiptDoneHandler> logger)
    {
        _db = db;
        _sender = sender;
        _logger = logger;
    }

    public async Task<CheckResultModel> Handle(CheckIsCanReceiptDoneQuery request, CancellationToken cancellationToken)
    {
         var wf = await _db.GetConnection().GetAsync<AuditInfo>(request.AuditId);

        if (!wf.AuditType.IsReceiptType(false))
        {
            return CheckResultModel.Success();
        }
        
        var project = wf.Data.Projects.FirstOrDefault();

        var connectProjects = await _sender.Send(new GetConnectedReceiptWorkflowsQuery(wf.Id), cancellationToken);
        
        //待办妆下的回执项目
        var escapeIds = connectProjects.Select(p=>p.ProjectId).Append(project.Id).ToArray();
        if(request.EscapeProjectIds?.Any()==true) escapeIds = escapeIds.Concat(request.EscapeProjectIds).ToArray();
        
        _logger.LogInformation("关联回执项目: {@projects}", escapeIds);

        var msg =await CheckIsCanReceiptDone(project.Id, project.Title, escapeIds);

        if (msg.IsNotNullAndWhiteSpace())
        {
            return CheckResultModel.NewError(project.Puid, msg);
        }

        if (connectProjects.Any())
        {
            foreach (var item in connectProjects)
            {
                msg = await CheckIsCanReceiptDone(item.ProjectId, item.ProjectTitle, escapeIds);

                if (msg.IsNotNullAndWhiteSpace())
                {
                    return CheckResultModel.NewError(item.ProjectPuid, msg);
                }
            }
        }

        return CheckResultModel.Success();
    }

    /// <summary>
    /// A sub-project blocks when it needs a receipt, is neither canceled nor completed, and its id
    /// is not in escapeIds. Only the first blocking one is named in the message. The main and
    /// connected projects are all in escapeIds, so they never block one another.
    /// </summary>
    private async Task<string>  CheckIsCanReceiptDone(long projectId, string title,params long[] escapeIds)
    {
        var subProjects = await _sender.Send(new GetSubProjectsQuery(projectId));
        _logger.LogInformation("项目子项目: {puids}", subProjects.Select(p=>p.Puid));
            
        var project = subProjects.Where(p => p.IsNeedReceipt && p.Status != ProjectStatus.Canceled && p.Status != ProjectStatus.Completed && !escapeIds.Contains(p.Id));

        return project.Any() ? $"项目『{project.First().Title}』尚未完成，父项目『{title}』不能申请完成" : string.Empty;
    }
}
