/*
 * Answers receipt-creation requests inside the MediatR pipeline: it loads the project, refuses a
 * missing one and hands projects that need sign-off on to the real handler. For the rest it draws
 * a new workflow code, updates open receipt forms with the current project snapshot, and rejects
 * or abandons the old receipt workflow as its status requires. It then records a deleted,
 * abandoned placeholder workflow with a finished receiver to-do, resets the old workflow's task
 * rows under the project's assigner and copies approval history to the new code. Handle must set
 * ShouldSendReceiveTodo before processing starts, because the placeholder step reads that field.
 */
using Dapper;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;

namespace DrabeVex.Application.Commands;
/// <summary>
/// Runs before the handler. Projects that need sign-off pass on to next(); all others get a hidden
/// placeholder receipt here and the handler is never reached.
/// </summary>
public class CreateNoNeedReceiptProjectBehavior : IPipelineBehavior<CreateProjectReceiptCommand, bool>
{
    private readonly IDbContext _db;
    private readonly IIdentityService _identityService;
    private readonly IActorService _actor;
    /// <summary>
    /// Typed to the handler, so this class logs under the same category name as
    /// CreateProjectReceiptCommandHandler.
    /// </summary>
    private readonly ILogger<CreateProjectReceiptCommandHandler> _logger;
    private readonly IDateTime _time;
    private readonly ISender _sender;

    /// <summary>
    /// Per-request state copied in Handle; it assumes a separate behavior instance per request.
    /// </summary>
    private bool ShouldSendReceiveTodo = true;

    public CreateNoNeedReceiptProjectBehavior(IDbContext db, ISender sender, IActorService actor, IIdentityService identityService, IDateTime time, ILogger<CreateProjectReceiptCommandHandler> logger)
    {
        _db = db;
        _actor = actor;
        _logger = logger;
        _time = time;
        _identityService = identityService;
        _sender = sender;
    }

    private async Task ProcessProjectReceiptAsync(WorkflowProjectModel project, string userId, DateTime createdOn)
    {
        _logger.LogInformation("开始创建{user}项目回执流程: \n{@project}", userId, project);

        // The code is drawn before any check, so it is used up even when a fully approved
        // reviewing workflow ends the run without creating anything.
        var workflowId = await _sender.Send<string>(new GetNewCodeQuery());

        await CheckAndAutoRejectReviewingProjectWorkflowAsync(project, userId, workflowId, createdOn);

        _logger.LogInformation("完成创建{user}项目回执流程({workflowId})", userId, workflowId);
    }

    /// <summary>
    /// Unlike the handler, this has no guard for cancelled or finished projects, and it never
    /// updates project.receipt_workflow_id.
    /// </summary>
    private async Task CheckAndAutoRejectReviewingProjectWorkflowAsync(WorkflowProjectModel project, string causingUser, string workflowId, DateTime createdOn)
    {
        if (project.ReceiptWorkflowId.IsNullOrWhiteSpace())
        {
            await CreateProjectReceiptWorkflowAsync(project, project.PersonLiableId, workflowId, createdOn, causingUser);
            return;
        }

        using var conn = _db.GetConnection("Default");

        var oldReceiptWorkflow = await conn.GetAsync<AuditInfo>(project.ReceiptWorkflowId);
        // A null lookup counts as deleted through the ?? true, so an id that matches no row also
        // leads straight to a fresh placeholder.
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

        // Every receipt form of this project in Reviewing, Approved or UnReceived status is
        // rewritten to hold only the current snapshot; when there are none, the update is skipped.
        if (allOldFlows.Any())
        {
            foreach (var flow in allOldFlows)
            {
                flow.Data.Projects = new List<WorkflowProjectModel> { project };
            }
            await conn.UpdateAsync(allOldFlows);
        }

        // A rejected old workflow is neither abandoned nor stripped of its OA tasks, and its
        // placeholder goes to the liable person rather than any earlier responsible person.
        if (oldReceiptWorkflow.Status == AuditStatus.Rejected)
        {
            // The placeholder is created before tasks are synced, and project.ReceiptWorkflowId
            // then already holds the new id. As a result, the sync and history copy below read the
            // new id, not the old one.
            await CreateProjectReceiptWorkflowAsync(project, project.PersonLiableId, workflowId, createdOn, causingUser);
            await SyncProjectTaskStatusAsync(project.ReceiptWorkflowId, project);
            // History is copied into workflowId, the code the placeholder row was just inserted
            // under.
            await _sender.Send(new CopyApprovalHistoryCommand(project.ReceiptWorkflowId, workflowId));
            return;
        }

        // Only Reviewing gets a system reject first; Approved, UnReceived and any other status
        // fall straight through to the abandon below.
        if (oldReceiptWorkflow.Status == AuditStatus.Reviewing)
        {
            var workflow = oldReceiptWorkflow.Flow;
            // A fully approved workflow ends the run with nothing abandoned, created or copied,
            // although the forms above were already rewritten.
            if (workflow.IsAllStepsApproved())
            {
                return;
            }

            // Workflow.Current indexes Steps; when Persons is null or no one in that step is still
            // Pending, no reject is sent and the workflow is only abandoned.
            var currentUserId = workflow.Steps.ElementAt(workflow.Current).Persons?.FirstOrDefault(p => p.Status == WorkflowStepStatus.Pending);
            if (currentUserId != null)
            {
                await _sender.Send(new WorkflowUserRejectCommand
                {
                    Workflow = oldReceiptWorkflow,
                    SystemRejectStepName = "变更",
                    SystemReject = true,
                    CreatedOn = createdOn,
                    CurrentProcessPersonId = causingUser,
                    UserId = currentUserId.UserId
                });
            }
        }

        // Sent through the actor service without awaiting, so the abandon may finish after the
        // placeholder and history copy below.
        _actor.Send(new WorkflowAbandonCommand
        {
            Workflow = oldReceiptWorkflow,
            UserId = oldReceiptWorkflow.ResponsiblePerson,
            SystemAbandon = true
        });

        await CancelProjectOATaskAsync(project, oldReceiptWorkflow.ResponsiblePerson);

        // Same receiver rule as the handler: if the old workflow was responsible to someone other
        // than the liable person, the receipt goes to them.
        var needRejectApproving = oldReceiptWorkflow.Data.Projects.FirstOrDefault()?.PersonLiableId != oldReceiptWorkflow.ResponsiblePerson;
        // If the old data holds no project, FirstOrDefault gives null and the receiver becomes the
        // old responsible person unless that is null too. For example, an old liable person "a"
        // with responsible person "b" sends the receipt to "b".
        var receiptUserId = needRejectApproving ? oldReceiptWorkflow.ResponsiblePerson : project.PersonLiableId;
        await CreateProjectReceiptWorkflowAsync(project, receiptUserId, workflowId, createdOn, causingUser);
        // Tasks keep their old audit_id; only status and people are reset, unlike the handler,
        // which moves them to the new workflow.
        await SyncProjectTaskStatusAsync(oldReceiptWorkflow.Id, project);
        await _sender.Send(new CopyApprovalHistoryCommand(oldReceiptWorkflow.Id, workflowId));
    }

    private async Task CancelProjectOATaskAsync(IProject project, string userId)
    {
        var projectId = project.Puid;
        using var conn = _db.GetConnection("Default");
        var todos = await conn.Where<TodoInfo>(todo => todo.DataKey == projectId && todo.UserId == userId && todo.IsDeleted == false)
            .And("type=ANY(@Types)", new { Types = new[] { (int)AuditType.ProjectReceiptReceive, (int)AuditType.ProjectReceipt } })
            .QueryAsync();

        // Each matching undeleted to-do gets its own fire-and-forget eliminate message; when
        // nothing matches, nothing is sent.
        foreach (var todo in todos)
        {
            _actor.Send(new EliminateOATaskCommand(userId, todo.Id));
        }
    }

    //创建项目待办回执
    private async Task CreateProjectReceiptWorkflowAsync(WorkflowProjectModel project, string userId, string workflowId, DateTime createdOn, string issueUserId)
    {
        // Both the receiver's and the issuing user's names are looked up to fill the to-do.
        var userName = await _identityService.GetUserNameAsync(userId);
        var issueUserName = await _identityService.GetUserNameAsync(issueUserId);
        //创建新的项目回执单
        var flow = AuditInfo.Create(workflowId, userId, createdOn, project.GetReceiptType());
        flow.Data = new WorkflowData
        {
            Projects = new List<WorkflowProjectModel> { project }
        };
        // The placeholder is stored already deleted and Abandoned, so a later run treats it as
        // absent and starts a fresh workflow.
        flow.IsDeleted = true;
        flow.Code = workflowId;
        flow.Status = AuditStatus.Abandoned;
        // The row's responsible person is always the liable person, even when userId is the old
        // workflow's responsible person.
        flow.ResponsiblePerson = project.PersonLiableId;
        flow.Title = project.Title;
        await _db.GetConnection("Default").InsertAsync(flow);

        // Only a receiver to-do is created, already Done and linking to the project detail page;
        // no handling to-do is made for these projects.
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
            Url = PageUrl.GetProjectDetailUrl(project.Puid)
        });

        // When the request turns this off, the to-do is stored without any OA task.
        if (ShouldSendReceiveTodo)
        {
            await _sender.Send(new CreateOATaskCommand(userId, receiveTodo.Id, workflowId));
        }
    }

    //更新使用项目回执单的项目任务的状态
    private async Task SyncProjectTaskStatusAsync(string? oldWorkflowId, IProject project)
    {
        // A null or empty id means there are no old task rows to reset.
        if (oldWorkflowId.IsNullOrEmpty())
        {
            return;
        }
        // Reassigns to the project's assigner rather than the liable person used by the handler.
        var responsibleUser = project.AssignerId;
        var responsibleUserName = await _identityService.GetUserNameAsync(responsibleUser);
        // There is no status filter: rows in every status are reset to UnReceived, and none are
        // deleted.
        await _db.GetConnection("Default").ExecuteAsync(@"
                update task_info
                set
                    audit_status=@Status,
                    responsible_person=@ResponsiblePersonId,
                    responsible_person_name=@ResponsiblePersonName,
                    current_process_person=@CurrentProcessPersonId,
                    current_process_person_name=@CurrentProcessPersonName
                where audit_id=@OldWorkflowId
            ", new
        {
            OldWorkflowId = oldWorkflowId,
            Status = AuditStatus.UnReceived,
            ResponsiblePersonId = responsibleUser,
            ResponsiblePersonName = responsibleUserName,
            CurrentProcessPersonId = responsibleUser,
            CurrentProcessPersonName = responsibleUserName
        });
    }

    public async Task<bool> Handle(CreateProjectReceiptCommand request, RequestHandlerDelegate<bool> next, CancellationToken cancellationToken)
    {
        // The project is loaded here, and the handler loads it again on its own when next() is
        // called.
        var project = await _sender.Send(new GetWorkflowProjectModelByPuidQuery { ProjectPuid = request.ProjectPuid });

        if (project is null)
        {
            _logger.LogWarning("待创建回执单的项目不存在: {id}", request.ProjectPuid);
            // Returns false for a missing project and never calls next(), so the handler does not
            // run.
            return false;
        }

        if (project.IsNeedReceipt)
        {
            return await next();
        }

        // Copied before processing because CreateProjectReceiptWorkflowAsync reads this field, not
        // the request.
        ShouldSendReceiveTodo = request.ShouldSendReceiveTodo;
        // A null CreatedOn falls back to the current time.
        await ProcessProjectReceiptAsync(project, request.UserId, request.CreatedOn ?? _time.Now);
        // Stakeholders are refreshed here only for this path; requests passed to next() rely on
        // the handler's own refresh.
        await _sender.Send(new SendEventNotifyCommand(new RefreshProjectStakeHoldersEvent(new[] { project.Puid })), cancellationToken);
        return true;
    }
}
