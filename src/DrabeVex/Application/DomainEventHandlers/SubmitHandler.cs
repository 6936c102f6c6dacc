/*
 * Handles workflow submission and the move to the next approval step. When a workflow is
 * submitted, UpdateTaskInfoAfterSubmitHandler clears a leftover receive to-do, logs cascaded
 * project changes and emits project events. It then sends a WorkflowStepToApproveEvent through the
 * actor service. NotifyWorkflowStepPersonHandler answers that event by creating a to-do, a task
 * and an OA task for each pending approver of the current step. ConnectReceiptSubmitHandler is
 * started either by the submission event or by ConnectReceiptSubmittedCommand, which loads the
 * workflow by id; it copies a receipt workflow's data and flow into its connected workflows,
 * submits them, cancels their to-dos and saves them in one update.
 */
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class NotifyWorkflowStepPersonHandler : INotificationHandler<WorkflowStepToApproveEvent>
{
    private readonly ISender _sender;
    private readonly ILogger<NotifyWorkflowStepPersonHandler> _logger;
    private readonly IIdentityService _identityService;

    public NotifyWorkflowStepPersonHandler(ISender sender,
        ILogger<NotifyWorkflowStepPersonHandler> logger, IIdentityService identityService)
    {
        _sender = sender;
        _identityService = identityService;
        _logger = logger;
    }

    public async Task Handle(WorkflowStepToApproveEvent notification, CancellationToken cancellationToken)
    {
        var workflow = notification.Workflow;
        var steps = workflow.Flow;
        // steps.Current is used as an index into Steps; it is read before the last-step check, so
        // an out-of-range index throws here.
        var currentStep = steps.Steps.ElementAt(steps.Current);
        // At the last step no approver is notified and nothing else runs, including the project
        // index refresh.
        if (steps.IsCurrentLastStep()) return;
        // A null or empty approver list is logged and raised as a PreconditionException, so the
        // event fails instead of leaving the step with nobody to approve it.
        if (currentStep.Persons is not {Count: > 0})
        {
            _logger.LogWarning($"当前节点 '{currentStep.Name}' 审批人不能为空");
            throw new PreconditionException($"当前节点 '{currentStep.Name}' 审批人不能为空");
        }

        // 判断是否连续节点有相同审批人，如有则先自动通过，避免待办、OA变多次
        var same = currentStep.Persons.Any(p => p.UserId == notification.UserId);
        if (same && !steps.IsCurrentLastStep())
        {
            // The auto-approval is sent with IsCascade set; afterwards the method still notifies
            // the other approvers of the currentStep captured above.
            await _sender.Send(new WorkflowUserApproveCommand
                {Workflow = workflow, UserId = notification.UserId, Remark = "因上个节点相同自动通过", IsCascade = true },
                cancellationToken);
        }
        
        var responsibleUser = await _identityService.GetUserAsync(workflow.ResponsiblePerson);
        // The submitter and anyone HasAudited reports as done are excluded; the query is lazy and
        // runs in the foreach, after the auto-approval command.
        var approvalPersons = currentStep.Persons
            .Where(p => p.UserId != notification.UserId && !p.HasAudited());
        foreach (var person in approvalPersons)
        {
            var cmd = new CreateTodoInfoCommand
            {
                UserId = person.UserId, UserName = person.Name, DataKey = workflow.DataKey,
                ResponsiblePersonId = responsibleUser.UserId, ResponsiblePersonName = responsibleUser.Name,
                WorkflowTitle = workflow.Title, AuditId = workflow.Id,
                AuditStatus = workflow.Status,
                Type = workflow.AuditType, Status = TodoStatus.ToDo,
                Url = PageUrl.GetTaskApprovalUrl(workflow.AuditType, workflow.Id),
                TargetEndTime = workflow.GetTargetEndTime()
            };
            // The returned to-do's id links the task info and the OA task created for the same
            // person.
            var todo = await _sender.Send(cmd, cancellationToken);
            var createdTask = await _sender.Send(new CreateTaskInfoCommand
            {
                TodoId = todo.Id,
                Workflow = workflow, UserId = person.UserId, Type = TaskInfoType.Flow,
                CreatedOn = notification.CreatedOn,
                Url = PageUrl.GetTaskApprovalUrl(workflow.AuditType, workflow.Id),
            }, cancellationToken);

            await _sender.Send(new CreateOATaskCommand(person.UserId, todo.Id, workflow.Id), cancellationToken);
        }

        // ProjectPuids is passed as null when the workflow has no Data.
        await _sender.Send(new RefreshProjectIndexCommand(workflow.Data?.ProjectPuids), cancellationToken);
    }
}

public class ConnectReceiptSubmitHandler
    : IRequestHandler<ConnectReceiptSubmittedCommand>,
        INotificationHandler<WorkflowSubmittedEvent>
{
    private readonly IActorService _actor;
    private readonly ILogger<ConnectReceiptSubmitHandler> _logger;
    private readonly IDbContext _db;

    public ConnectReceiptSubmitHandler(IActorService actor, IDbContext db,
        ILogger<ConnectReceiptSubmitHandler> logger)
    {
        _actor = actor;
        _db = db;
        _logger = logger;
    }

    public async Task Handle(WorkflowSubmittedEvent notification, CancellationToken cancellationToken)
    {
        var workflow = notification.Workflow;
        await SyncSubmittedConnectReceiptsAsync(workflow, notification.UserId);
    }

    /// <summary>
    /// The command path loads the workflow from the database by AuditId and then shares the sync
    /// logic with the event path.
    /// </summary>
    public async Task Handle(ConnectReceiptSubmittedCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        var workflow = await conn.GetAsync<AuditInfo>(request.AuditId);
        await SyncSubmittedConnectReceiptsAsync(workflow, request.CurrentUserId);
    }

    private async Task SyncSubmittedConnectReceiptsAsync(AuditInfo workflow, string userId)
    {
        _logger.LogInformation("开始同步关联回执流程任务: {title}", workflow.Title);
        // Only receipt-type workflows sync; others stop after the start log.
        if (!workflow.AuditType.IsReceiptType()) return;
        // 如果关联流程提交后则要清除关联回执指定人的待办
        if (workflow.ConnectedAuditIds is {Length: > 0})
        {
            _logger.LogInformation("关联回执流程 {@id} 提交，开始清除 {@ids} 待办...", workflow.Id,
                workflow.ConnectedAuditIds);
            using var conn = _db.GetConnection();
            // The connected ids are passed as one array parameter and matched with the PostgreSQL
            // ANY operator, so a single query loads them all.
            var auditInfos = await conn
                .Where<AuditInfo>("id=ANY(@AuditIds)", new {AuditIds = workflow.ConnectedAuditIds})
                .QueryAsync();
            if (!auditInfos.Any()) return;
            foreach (var c in auditInfos)
            {
                _logger.LogInformation("清除被关联流程 {@id} 待办", c.Id);
                // Data and flow are cloned for each connected workflow, but Attachments is
                // assigned by reference, so they all share the same collection.
                c.Data.ReceiptData = workflow.Data.ReceiptData.Clone();
                c.Data.AuditData = workflow.Data.AuditData.Clone();
                c.Attachments = workflow.Attachments;
                c.Flow = workflow.Flow.Clone();
                // ModifiedOn.Value requires the submitted workflow to have a modification time; a
                // null throws InvalidOperationException.
                c.Submit(userId, workflow.ModifiedOn.Value, true);
                // 清除被关联回执流程的待办
                _actor.Send(new CancelConnectTodoCommand {Workflow = c, CurrentProcessUserId = userId});
                // The actor Send calls are not awaited, so the cancel and notify messages may be
                // handled before the update below is written.
                var evt = new ProjectReceiptSubmittedEvent {ProjectPuid = c.DataKey, UserId = c.ResponsiblePerson};
                _logger.LogInformation("发送关联回执项目提交事件: {@evt}", evt);
                _actor.Send(new SendEventNotifyCommand(evt));
            }

            // All modified connected workflows are saved in one call after the loop.
            await conn.UpdateAsync(auditInfos);
        }
    }
}

/// <summary>
/// Carries what the command path needs: the audit id to load and the user who submits the connected
/// receipts.
/// </summary>
public class ConnectReceiptSubmittedCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; }
    public string AuditId { get; set; }
}

public class UpdateTaskInfoAfterSubmitHandler : INotificationHandler<WorkflowSubmittedEvent>
{
    private readonly IActorService _actor;
    private readonly IDateTime _time;
    private readonly IDbContext _db;
    private readonly ISender _sender;
    private readonly ILogger<UpdateTaskInfoAfterSubmitHandler> _logger;

    public UpdateTaskInfoAfterSubmitHandler(IActorService actor, ISender sender,
        ILogger<UpdateTaskInfoAfterSubmitHandler> logger, IDateTime time, IDbContext db)
    {
        _actor = actor;
        _time = time;
        _logger = logger;
        _sender = sender;
        _db = db;
    }

    /// <summary>
    /// ClearReceiveTodo is awaited first; the work after it is handed to actors and not awaited.
    /// </summary>
    public async Task Handle(WorkflowSubmittedEvent notification, CancellationToken cancellationToken)
    {
        var workflow = notification.Workflow;
        await ClearReceiveTodo(workflow, notification.UserId);
        // 如果是级联审批的需要记录操作日志并更新修改记录表
        if (workflow.AuditType == AuditType.ProjectChange && workflow.IsCascadeApprovalled())
        {
            await _sender.Send(new AppendProjectChangeLogCommand
                {Workflow = workflow, CreatedOn = notification.CreatedOn}, cancellationToken);
        }

        NotifyProjectWorkflowSubmitted(notification);
        // 异步完成更新及事件通知
        var wfSubmitEvt = new WorkflowStepToApproveEvent(notification.UserId, workflow, _time.Now, false);
        _actor.Send<WorkflowLogActor>(wfSubmitEvt);
        _actor.Publish(wfSubmitEvt);
    }

    public void NotifyProjectWorkflowSubmitted(WorkflowSubmittedEvent notification)
    {
        var workflow = notification.Workflow;
        // 项目下发或变更需要新建(若存在则更新)项目
        if (workflow.AuditType is AuditType.ProjectIssue or AuditType.ProjectChange)
        {
            // Deleted projects are filtered out, so only live projects are created or updated.
            var saveProjectEvt = new SaveProjectsEvent
            {
                Projects = workflow.Data.Projects.Where(p => !p.IsDeleted).ToList(),
                UserId = notification.UserId,
                AuditId = workflow.Id,
                AuditType = workflow.AuditType,
                IsCascadeApprovalled = workflow.IsCascadeApprovalled()
            };
            _logger.LogInformation("发送项目下发/变更提交事件: {@evt}", saveProjectEvt);
            _actor.Send(new SendEventNotifyCommand(saveProjectEvt));
        }

        // 项目回执只有在组合回执或强制回执才会创建通知事件
        if (workflow.AuditType.IsReceiptType(false) && !workflow.IsCascadeApprovalled())
        {
            var projectReceiptSubmittedEvt = new ProjectReceiptSubmittedEvent
                {ProjectPuid = workflow.DataKey, UserId = notification.UserId};
            _logger.LogInformation("发送项目回执提交事件: {@evt}", projectReceiptSubmittedEvt);
            _actor.Send(new SendEventNotifyCommand(projectReceiptSubmittedEvt));
        }
    }

    private async Task ClearReceiveTodo(AuditInfo wf, string userId)
    {
        // UnSubmitted forms are skipped, because such a form has not gone through a rejection that created a
        // receive to-do.
        if (wf.AuditType.IsReceiptType(true) && wf.Status != AuditStatus.UnSubmitted)
        {
            var receiveType = wf.AuditType.GetReceiveType();
            // 如果回执的步骤可以编辑，要清除对应的阅知待办
            if (receiveType != wf.AuditType)
            {
                // 清除相关阅知待办
                using var conn = _db.GetConnection();
                // Picks the newest (highest id) Done, not-deleted to-do of the receive type for
                // this workflow and user, matching the copied to-do the full-reject path creates.
                var todo = await conn.Where<TodoInfo>(todo => (int) todo.Type == (int) receiveType)
                    .And(todo => todo.AuditId == wf.Id)
                    .And(todo => todo.UserId == userId)
                    .And(todo => todo.IsDeleted == false)
                    .And(todo => todo.Status == TodoStatus.Done)
                    .OrderByDescing(w => w.Id)
                    .Limit(1)
                    .FirstOrDefaultAsync();
                if (todo is not null)
                {
                    // Only the OA task of that to-do is eliminated; the to-do record itself is
                    // left unchanged.
                    _actor.Send(new EliminateOATaskCommand(todo.UserId, todo.Id));
                }
            }
        }
    }
}
