/*
 * Cancels a project together with the workflows, to-dos and sub projects tied to it. Handle first
 * resolves the project and the acting user. It then withdraws the project from open issue and
 * change workflows, clears its to-dos and cancels its process schedules, and last deals with its
 * receipt workflow. Queries, rejects and receipt connections go through the mediator and are
 * awaited, while cancel and to-do removal commands are handed to the actor service without
 * awaiting. Sub projects get new CancelProjectCommands flagged as cascade, so a handler receiving
 * one skips the sub project step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class CancelProjectHandler : IRequestHandler<CancelProjectCommand>
{
    private readonly ISender _sender;
    private readonly IDbContext _db;
    private readonly ILogger<CancelProjectHandler> _logger;
    private readonly IActorService _actor;

    public CancelProjectHandler(IDbContext db, ISender sender, ILogger<CancelProjectHandler> logger, IActorService actor)
    {
        _db = db;
        _logger = logger;
        _actor = actor;
        _sender = sender;
    }

    public async Task Handle(CancelProjectCommand request, CancellationToken cancellationToken)
    {
        // The model carried on the request is used when present; only when it is null is the
        // project loaded by its puid.
        var project =
            request.Project ?? await _sender.Send(new GetWorkflowProjectModelByPuidQuery() { ProjectPuid = request.Puid }, cancellationToken);
        // The user is looked up before the project is checked, and a missing user stops the whole
        // cancellation with only a warning.
        var userInfo = await _db.GetConnection("Default")
            .QueryFirstOrDefaultAsync<PersonItem>("select user_id, name from user_info where user_id = @UserId", new { request.UserId });
        if (userInfo == null)
        {
            _logger.LogWarning("用户 {user} 不存在", request.UserId);
            return;
        }

        if (project is null)
        {
            _logger.LogWarning("待取消的项目 {puid} 不存在", request.Puid);
            return;
        }

        _logger.LogInformation("开始处理 {puid} 的下发/变更流程..", project.Puid);
        await UpdateProjectChangingWorkflowAsync(project, userInfo, request.Remark, request.IsDeleted);
        await ClearRemainingTodosAsync(project.Puid, request.IsDeleted);
        await CancelProcessSchedules(project.Puid, userInfo, request.Remark, request.IsDeleted, request.CausingWorkflowId);

        // Without a receipt workflow id, or when the project needs no receipt, the handler ends
        // here after the first three steps have already run.
        if (project.ReceiptWorkflowId.IsNullOrWhiteSpace() || !project.IsNeedReceipt)
        {
            _logger.LogInformation("项目 {puid} 的回执流程不存在", project.Puid);
            return;
        }

        var workflow = await _db.GetConnection("Default").GetAsync<AuditInfo>(project.ReceiptWorkflowId);
        if (workflow is null)
        {
            _logger.LogWarning("待取消的项目回执流程 " + project.ReceiptWorkflowId + " 不存在");
            return;
        }

        if (workflow.IsDeleted) return;
        // A receipt workflow that is already rejected or approved is not cancelled, only soft
        // deleted, and its sub projects are left untouched in this case.
        if (workflow.Status is AuditStatus.Rejected or AuditStatus.Approved)
        {
            _logger.LogInformation("项目 {puid} 的回执流程 {id} 已完结", project.Puid, workflow.Id);
            await _db.GetConnection("Default").Where<AuditInfo>(ai => ai.Id == workflow.Id)
                .Set(ai => ai.IsDeleted, true)
                .UpdateAsync();
            return;
        }

        _logger.LogInformation("开始取消项目 {puid} 回执流程", project.Puid);
        CancelWorkflow(workflow.Id, userInfo, request.Remark, request.IsDeleted, request.CausingWorkflowId);

        _logger.LogInformation("开始取消项目 {puid} 关联回执流程", project.Puid);
        await UpdateConnectReceiptWorkflowAsync(workflow, userInfo, request.Remark, request.IsDeleted);

        // Child commands built in CancelSubProjectAsync set IsCascade, so this check limits each
        // command to one level of sub projects.
        if (!request.IsCascade)
        {
            _logger.LogInformation("开始取消项目 {puid} 的子项目", project.Puid);
            await CancelSubProjectAsync(workflow, userInfo, request.IsDeleted, request.ReceiptDescription);
        }
    }

    private async Task ClearRemainingTodosAsync(string puid, bool isDeleted)
    {
        // Only to-dos that are not deleted and whose data key equals this project puid are
        // selected.
        var toCancelTodos = await _db.GetConnection("Default").Where<TodoInfo>(ti => ti.DataKey == puid)
            .And(ti => ti.IsDeleted == false)
            .QueryAsync();
        _logger.LogInformation("项目 {puid} 存在 {num} 条待办", puid, toCancelTodos.Count());
        foreach (var todo in toCancelTodos)
        {
            _actor.Send(new EliminateOATaskCommand(todo.UserId, todo.Id));
        }

        // Task rows are soft deleted only when the cancellation deletes; otherwise only the
        // elimination commands go out. The Any check skips the update when there are no to-dos.
        if (isDeleted && toCancelTodos.Any())
        {
            await _db.GetConnection("Default")
                .ExecuteAsync("update task_info set is_deleted = true, is_latest = false where todo_id=ANY(@TodoIds)",
                    new { TodoIds = toCancelTodos.Select(ti => ti.Id).ToArray() });
        }

        _logger.LogInformation("项目 {puid} 待办清理完毕", puid);
    }

    private async Task CancelProcessSchedules(string puid, PersonItem user, string remark, bool isDeleted, string causingWorkflowId = "")
    {
        // These are the ids of process schedule workflows keyed by this puid that are not deleted;
        // each one gets its own cancel command.
        var scheduleIds = await _db.GetConnection("Default").Where<AuditInfo>(ai => ai.DataKey == puid)
            .And(ai => ai.AuditType == AuditType.ProcessSchedule)
            .And(ai => ai.IsDeleted == false)
            .QueryAsync(ai => ai.Id);
        foreach (var scheduleId in scheduleIds)
        {
            CancelWorkflow(scheduleId, user, remark, isDeleted, causingWorkflowId);
        }
    }

    private async Task CancelSubProjectAsync(AuditInfo auditInfo, PersonItem user, bool isDeleted, string receiptDescription)
    {
        var firstProject = auditInfo.Data.Projects.FirstOrDefault();
        // Sub projects are found through the first project stored in the receipt workflow data,
        // and a missing entry or an id of zero or less means there is nothing to cascade.
        if (firstProject is null || firstProject.Id <= 0) return;
        var projects = await _sender.Send(new GetSubProjectsQuery(firstProject.Id, true));
        if (projects.Any())
        {
            foreach (var project in projects)
            {
                _actor.Send(new CancelProjectCommand()
                {
                    CausingWorkflowId = auditInfo.Id,
                    Remark = "父项目" + project.Title + "申请取消",
                    ReceiptDescription = receiptDescription,
                    IsCascade = true,
                    Puid = project.Puid,
                    UserId = user.UserId,
                    IsDeleted = isDeleted
                });
            }
        }
    }

    private void CancelWorkflow(string auditId, PersonItem user, string remark, bool isDeleted, string causingWorkflowId = "")
    {
        // ShouldNotThrowWhenInvalid is set, and the caller's remark follows a fixed prefix.
        CancelWorkflowCommand cancelCmd = new CancelWorkflowCommand()
        {
            WorkflowId = auditId,
            UserId = user.UserId,
            ShouldNotThrowWhenInvalid = true,
            Remark = "项目已取消;" + remark,
            CausingWorkflowId = causingWorkflowId,
            IsDeleted = isDeleted
        };
        _actor.Send(cancelCmd);
    }

    private async Task UpdateConnectReceiptWorkflowAsync(AuditInfo auditInfo, PersonItem user, string remark, bool isDeleted)
    {
        // A null workflow is treated like a deleted one through the ?? true fallback.
        if (auditInfo?.IsDeleted ?? true) return;
        if (auditInfo.Status is AuditStatus.Rejected or AuditStatus.Approved) return;
        if (auditInfo.ConnectedAuditIds.Length > 0)
        {
            // A workflow with connected audits that is still under review is rejected as a system
            // action with the OA notice turned off. In any other open status, a
            // ConnectReceiptCommand is sent on behalf of its responsible person.
            if (auditInfo.Status == AuditStatus.Reviewing)
            {
                var rejectCmd = new WorkflowUserRejectCommand()
                {
                    Workflow = auditInfo,
                    UserId = user.UserId,
                    SystemReject = true,
                    DisableRejectOASend = true
                };
                await _sender.Send(rejectCmd);
            }
            else
            {
                await _sender.Send(new ConnectReceiptCommand()
                {
                    AuditId = auditInfo.Id,
                    UserId = auditInfo.ResponsiblePerson
                });
            }
        }
        else if (auditInfo.IsConnected)
        {
            // A workflow linked to an origin workflow is unlinked on both sides. The origin drops
            // this id from its connected list, this workflow's ConnectReceiptId is cleared, and
            // both are saved on the same connection.
            using var conn = _db.GetConnection("Default");
            var originAuditInfo = await conn.GetAsync<AuditInfo>(auditInfo.ConnectReceiptId);
            if (originAuditInfo is not null)
            {
                originAuditInfo.ConnectedAuditIds =
                    originAuditInfo.ConnectedAuditIds.Where(id => id != auditInfo.Id).ToArray();
                await conn.UpdateAsync(originAuditInfo);
            }

            auditInfo.ConnectReceiptId = null;
            await conn.UpdateAsync(auditInfo);
        }

        // Every path past the two early returns ends by sending a cancel command for this
        // workflow.
        CancelWorkflow(auditInfo.Id, user, remark, isDeleted);
    }

    private async Task UpdateProjectChangingWorkflowAsync(IProject project, PersonItem user, string remark, bool isDeleted)
    {
        using var conn = _db.GetConnection("Default");
        // Selects issue and change workflows that are not deleted, are reviewing or approved, and
        // whose JSON project_puids contains this puid; the ? operator tests whether the array
        // holds that string.
        var unhandleAuditInfoList = (await conn.QueryAsync<AuditInfo>(
            "select * from audit_info where is_deleted=false and status=ANY(@Status) and audit_type=ANY(@Types) and data->'project_puids' ? @Puid",
            new
            {
                project.Puid,
                Status = new[] { (int)AuditStatus.Reviewing, (int)AuditStatus.Approved },
                Types = new[] { (int)AuditType.ProjectIssue, (int)AuditType.ProjectChange }
            })).ToList();
        var toCancelAuditIds = new List<string>();
        _logger.LogInformation("检索到 {num} 条待处理下发/变更流程", unhandleAuditInfoList.Count());
        if (unhandleAuditInfoList.Any())
        {
            foreach (var auditInfo in unhandleAuditInfoList)
            {
                _logger.LogInformation("开始处理项目流程{type}-{name}", auditInfo.AuditType.GetDescription(),
                    auditInfo.Title);
                var projects = auditInfo.Data.Projects;
                // For example, a reviewing workflow holding A and its child B, cancelled for A,
                // ends with both flagged and is queued for cancelling; if it also held an
                // unrelated C, it would only be saved.
                SetProjectDeleted(projects, project.Puid);
                if (auditInfo.Status == AuditStatus.Reviewing)
                {
                    if (projects.All(p => p.IsDeleted))
                    {
                        toCancelAuditIds.Add(auditInfo.Id);
                    }
                }
            }

            // Every fetched row is written back, approved ones too, so their project lists keep
            // the new deleted flags even though only reviewing workflows get cancelled.
            await conn.UpdateAsync(unhandleAuditInfoList);
            if (toCancelAuditIds.Count > 0)
            {
                foreach (var id in toCancelAuditIds)
                {
                    CancelWorkflow(id, user, remark, isDeleted);
                }

                return;
            }
        }
    }

    private static void SetProjectDeleted(List<WorkflowProjectModel> projects, string puid)
    {
        // The method returns when the puid does not appear in the list, which also ends the
        // recursion.
        if (projects is not null && !projects.Any(p => p.Puid == puid)) return;

        projects.First(p => p.Puid == puid).IsDeleted = true;
        // Descendants are reached through ParentPuid. For a chain A to B to C, marking A recurses
        // to B and then to C, flagging all three.
        var children = projects.Where(p => p.ParentPuid == puid);
        foreach (var child in children)
        {
            SetProjectDeleted(projects, child.Puid);
        }
    }
}
