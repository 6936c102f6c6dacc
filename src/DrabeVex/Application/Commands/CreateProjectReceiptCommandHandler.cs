using Dapper;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using Microsoft.Extensions.Logging;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;

using MediatR;

namespace DrabeVex.Application.Commands;

public class CreateProjectReceiptCommandHandler : IRequestHandler<CreateProjectReceiptCommand, bool>
{
    private readonly IDbContext _db;
    private readonly IIdentityService _identityService;
    private readonly IActorService _actor;
    private readonly ILogger<CreateProjectReceiptCommandHandler> _logger;
    private readonly ISender _sender;
    private readonly IDateTime _time;

    private bool ShouldSendReceiveTodo = true;

    public CreateProjectReceiptCommandHandler(IDbContext db, ISender sender, IDateTime time, IActorService actor, IIdentityService identityService, ILogger<CreateProjectReceiptCommandHandler> logger)
    {
        _db = db;
        _actor = actor;
        _time = time;
        _logger = logger;
        _identityService = identityService;
        _sender = sender;
    }

    /// <summary>
    /// Always returns true. The stakeholder refresh event is sent even when processing stopped
    /// early because the project was missing or needs no receipt, and a null CreatedOn falls back
    /// to the current time.
    /// </summary>
    public async Task<bool> Handle(CreateProjectReceiptCommand request, CancellationToken cancellationToken)
    {
        ShouldSendReceiveTodo = request.ShouldSendReceiveTodo;
        await ProcessProjectReceiptAsync(request.ProjectPuid, request.UserId, request.CreatedOn ?? _time.Now);
        await _sender.Send(new SendEventNotifyCommand(new RefreshProjectStakeHoldersEvent(new[] { request.ProjectPuid })), cancellationToken);
        return true;
    }

    /// <summary>
    /// Order matters here: the check step may call CreateProjectReceiptWorkflowAsync, which sets
    /// project.ReceiptWorkflowId to the new code, and only after that is the in-memory value
    /// written to the project table.
    /// </summary>
    private async Task ProcessProjectReceiptAsync(string puid, string userId, DateTime createdOn)
    {
        var project = await _sender.Send(new GetWorkflowProjectModelByPuidQuery { ProjectPuid = puid });

        if (project is null)
        {
            _logger.LogWarning("待创建回执单的项目不存在: {id}", puid);
            return;
        }

        if (!project.IsNeedReceipt)
        {
            _logger.LogInformation("项目 {title}({id}) 无需回执", project.Title, project.Id);
            return;
        }

        _logger.LogInformation("开始创建{user}项目回执流程: \n{@project}", userId, project);

        // A fresh code is drawn on every run, even when the check later returns without saving a
        // workflow under it.
        var workflowId = await _sender.Send<string>(new GetNewCodeQuery());

        await CheckAndAutoRejectReviewingProjectWorkflowAsync(project, userId, workflowId, createdOn);

        //更新项目回执单
        await _db.GetConnection("Default").ExecuteAsync("update project set receipt_workflow_id=@ReceiptWorkflowId where id=@Id",
            new
            {
                Id = project.Id,
                ReceiptWorkflowId = project.ReceiptWorkflowId
            });

        // The project row points at workflowId only if a workflow was saved under that id; when the
        // check returned early it keeps its old receipt workflow id.
        _logger.LogInformation("完成创建{user}项目回执流程({workflowId})", userId, workflowId);
    }

    private async Task CheckAndAutoRejectReviewingProjectWorkflowAsync(WorkflowProjectModel project, string causingUser, string workflowId, DateTime createdOn)
    {
        if (!project.IsNeedReceipt || project.Status == ProjectStatus.Canceled || project.Status == ProjectStatus.Completed)
        {
            _logger.LogWarning("免回执、已取消、已完成的项目 {puid} 不能创建回执单", project.Puid);
            return;
        }

        // With no prior receipt the workflow is created directly under the project's liable
        // person, with nothing to abandon or migrate.
        if (project.ReceiptWorkflowId.IsNullOrWhiteSpace())
        {
            await CreateProjectReceiptWorkflowAsync(project, project.PersonLiableId, workflowId, createdOn, causingUser);
            return;
        }

        using var conn = _db.GetConnection("Default");

        var oldReceiptWorkflow = await conn.GetAsync<AuditInfo>(project.ReceiptWorkflowId);
        // An id that no longer loads counts as deleted through the null-coalescing true, so a
        // dangling id and an abandoned workflow are both simply replaced.
        if ((oldReceiptWorkflow?.IsDeleted ?? true) || oldReceiptWorkflow.Status == AuditStatus.Abandoned)
        {
            await CreateProjectReceiptWorkflowAsync(project, project.PersonLiableId, workflowId, createdOn, causingUser);
            return;
        }

        //更新所有表单中的项目
        var allOldFlows = await conn.Where<AuditInfo>(ai => ai.DataKey == project.Puid)
                .And("status=ANY(@Status)", new { Status = new[] { (int)AuditStatus.Reviewing, (int)AuditStatus.Approved, (int)AuditStatus.UnReceived } })
                .And("audit_type=ANY(@Types)", new { Types = new[] { (int)AuditType.ProjectReceipt } })
                .QueryAsync();

        // Every receipt audit for this project that is still Reviewing, Approved or UnReceived
        // gets its project list replaced by the current snapshot in one batch update; Rejected
        // audits are not matched, so the old rejected workflow keeps its stored copy for the
        // receiver check below.
        if (allOldFlows.Any())
        {
            foreach (var flow in allOldFlows)
            {
                flow.Data.Projects = new List<WorkflowProjectModel> { project };
            }
            await conn.UpdateAsync(allOldFlows);
        }

        if (oldReceiptWorkflow.Status == AuditStatus.Rejected)
        {
            // The receipt goes back to the old responsible person when that person differs from
            // the liable person stored in the old workflow's first project, and otherwise to the
            // project's current liable person; for example, stored liable A with responsible B
            // gives B, while A and A gives project.PersonLiableId. An empty project list yields
            // null, which counts as different.
            var needReject = oldReceiptWorkflow.Data.Projects.FirstOrDefault()?.PersonLiableId != oldReceiptWorkflow.ResponsiblePerson;
            var receiptUser = needReject ? oldReceiptWorkflow.ResponsiblePerson : project.PersonLiableId;
            var oldWorkflowId = project.ReceiptWorkflowId;

            // Tasks move to the new id before the new workflow is created, and history is copied
            // after it is saved; the rejected workflow is not abandoned on this path.
            await SyncProjectTaskStatusAsync(oldWorkflowId, workflowId, project);
            await CreateProjectReceiptWorkflowAsync(project, receiptUser, workflowId, createdOn, causingUser);
            await _sender.Send(new CopyApprovalHistoryCommand(oldWorkflowId, workflowId));
            return;
        }

        if (oldReceiptWorkflow.Status == AuditStatus.Reviewing)
        {
            var workflow = oldReceiptWorkflow.Flow;
            // A fully approved workflow is left as is; no new receipt is created and the project
            // row keeps its old workflow id.
            if (workflow.IsAllStepsApproved())
            {
                return;
            }

            // Takes the first pending person at the current step; if nobody is pending, no reject
            // is sent and the workflow is still abandoned below.
            var currentUserId = workflow.Steps.ElementAt(workflow.Current).Persons?.FirstOrDefault(p => p.Status == WorkflowStepStatus.Pending);
            if (currentUserId != null)
            {
                // System reject on behalf of the pending person, recording the causing user as the
                // processing person.
                await _sender.Send(new WorkflowUserRejectCommand
                {
                    Workflow = oldReceiptWorkflow,
                    SystemRejectStepName = "变更",
                    SystemReject = true,
                    CurrentProcessPersonId = causingUser,
                    UserId = currentUserId.UserId
                });
            }
        }

        // Reached by Reviewing workflows that are not fully approved and by every status not
        // handled above, such as Approved or UnReceived. The abandon goes through the actor
        // service rather than the mediator and is not awaited.
        _actor.Send(new WorkflowAbandonCommand
        {
            Workflow = oldReceiptWorkflow,
            UserId = oldReceiptWorkflow.ResponsiblePerson,
            SystemAbandon = true
        });

        await CancelProjectOATaskAsync(project, oldReceiptWorkflow.ResponsiblePerson);

        // Same receiver rule as in the rejected branch above.
        var needRejectApproving = oldReceiptWorkflow.Data.Projects.FirstOrDefault()?.PersonLiableId != oldReceiptWorkflow.ResponsiblePerson;
        var receiptUserId = needRejectApproving ? oldReceiptWorkflow.ResponsiblePerson : project.PersonLiableId;


        await SyncProjectTaskStatusAsync(oldReceiptWorkflow.Id, workflowId, project);
        await CreateProjectReceiptWorkflowAsync(project, receiptUserId, workflowId, createdOn, causingUser);
        await _sender.Send(new CopyApprovalHistoryCommand(oldReceiptWorkflow.Id, workflowId));
    }

    private async Task CancelProjectOATaskAsync(IProject project, string userId)
    {
        var projectId = project.Puid;
        using var conn = _db.GetConnection("Default");
        var todos = await conn.Where<TodoInfo>(todo => todo.DataKey == projectId && todo.UserId == userId && todo.IsDeleted == false)
            .And("type=ANY(@Types)", new { Types = new[] { (int)AuditType.ProjectReceiptReceive, (int)AuditType.ProjectReceipt } })
            .QueryAsync();

        foreach (var todo in todos)
        {
            _actor.Send(new EliminateOATaskCommand(userId, todo.Id));
        }
    }

    //创建项目待办回执
    private async Task CreateProjectReceiptWorkflowAsync(WorkflowProjectModel project, string userId, string workflowId, DateTime createdOn, string issueUserId)
    {
        var userName = await _identityService.GetUserNameAsync(userId);
        var issueUserName = await _identityService.GetUserNameAsync(issueUserId);
        var todo = await _sender.Send<TodoInfo>(new CreateTodoInfoCommand
        {
            Name = project.Title,
            UserId = userId,
            UserName = userName,
            Status = TodoStatus.ToDo,
            ResponsiblePersonId = issueUserId,
            ResponsiblePersonName = issueUserName,
            TargetEndTime = project.FinalEndOn,
            DataKey = project.Puid,
            AuditId = workflowId,
            Type = project.GetReceiptType(),
            Url = PageUrl.GetTaskTodoUrl(project.GetReceiptType(), workflowId)
        });

        //创建新的项目回执单
        var projects = new WorkflowData();
        // Mutates the caller's project object, so the saved workflow data carries the new id and
        // ProcessProjectReceiptAsync writes it to the project row.
        project.ReceiptWorkflowId = workflowId;
        projects.Projects.Add(project);

        // Saved under the pre-drawn id, with the target user as both creator and responsible
        // person.
        await _sender.Send(new WorkflowSaveCommand
        {
            Id = workflowId,
            AuditType = project.GetReceiptType(),
            CreatedOn = createdOn,
            Title = project.Title,
            Data = projects,
            UserId = userId,
            ResponsiblePerson = userId,
            Url = PageUrl.GetTaskTodoUrl(project.GetReceiptType(), workflowId)
        });

        //回执人待办
        var receiveTodo = await _sender.Send<TodoInfo>(new CreateTodoInfoCommand
        {
            Name = project.Title,
            UserId = userId,
            UserName = userName,
            DataKey = project.Puid,
            Status = TodoStatus.Done,
            ResponsiblePersonId = issueUserId,
            ResponsiblePersonName = issueUserName,
            TargetEndTime = project.FinalEndOn,
            AuditId = workflowId,
            Type = project.GetReceiptReceiveType(),
            Url = PageUrl.GetTaskTodoUrl(project.GetReceiptType(), workflowId)
        });

        if (ShouldSendReceiveTodo)
        {
            await _sender.Send(new CreateOATaskCommand(userId, receiveTodo.Id, workflowId));
        }
        else
        {
            await _db.GetConnection("Default").ExecuteAsync("update audit_info set status = 0 where id=@AuditId",new
            {
                AuditId = workflowId
            });
            if (todo.TargetEndTime.ShouldSendTodo(_time.Now))
            {
                await _sender.Send(new CreateOATaskCommand(userId, todo.Id, workflowId));
            }
        }


    }

    private async Task SyncProjectTaskStatusAsync(string? oldWorkflowId, string workflowId, IProject project)
    {
        // A null or empty old id leaves no tasks to move.
        if (oldWorkflowId.IsNullOrEmpty())
        {
            return;
        }
        // The project's current liable person becomes both the responsible and the current
        // processing person of the moved tasks, whoever receives the new receipt.
        var responsibleUser = project.PersonLiableId;
        var responsibleUserName = await _identityService.GetUserNameAsync(responsibleUser);
        // Live tasks (status != 0) move to the new workflow and are reset to UnReceived under the
        // liable person; tasks with status 0 are soft-deleted with status -1.
        await _db.GetConnection("Default").ExecuteAsync(@"
                update task_info
                set
                    audit_id=@NewWorkflowId,
                    audit_status=@Status,
                    end_time=@EndOn,
                    responsible_person=@ResponsiblePersonId,
                    responsible_person_name=@ResponsiblePersonName,
                    current_process_person=@CurrentProcessPersonId,
                    current_process_person_name=@CurrentProcessPersonName
                where audit_id=@OldWorkflowId and status != 0;
                update task_info
                set
                    is_deleted=true,
                    status=-1
                where audit_id=@OldWorkflowId and status = 0;
            ", new
        {
            NewWorkflowId = workflowId,
            OldWorkflowId = oldWorkflowId,
            Status = AuditStatus.UnReceived,
            DeletedStatus = TaskInfoStatus.Abandoned,
            EndOn = project.FinalEndOn,
            ResponsiblePersonId = responsibleUser,
            ResponsiblePersonName = responsibleUserName,
            CurrentProcessPersonId = responsibleUser,
            CurrentProcessPersonName = responsibleUserName
        });
    }
}
