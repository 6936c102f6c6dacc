/*
 * Cancels a workflow form or soft-deletes it, and cleans up what hangs off it. Handle loads the
 * form and checks its status. A form that is neither unsubmitted nor Reviewing can only be
 * soft-deleted. A valid form gets its data and steps moved to the end, is marked Abandoned and
 * saved, and its project schedule rows are closed. The handler then writes logs through
 * WorkflowLogActor and clears tasks and to-dos. Clearing runs per user through
 * ClearRemainingTaskAsync, which sends MediatR commands and actor messages.
 */
using System.Data;
using Dapper;
using MediatR;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using DrabeVex.Models;

namespace DrabeVex.Application.Commands.Handlers;

public class CancelWorkflowCommandHandler : IRequestHandler<CancelWorkflowCommand>
{
    private readonly IDbContext _db;
    private readonly IMediator _mediator;
    private readonly IDateTime _time;
    private readonly IActorService _actor;
    private readonly IIdentityService _identityService;
    public CancelWorkflowCommandHandler(IDbContext db, IMediator mediator, IIdentityService identityService, IActorService actor, IDateTime time)
    {
        _db = db;
        _mediator = mediator;
        _time = time;
        _actor = actor;
        _identityService = identityService;
    }

    public async Task Handle(CancelWorkflowCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();

        var now = _time.Now;
        var workflow = await conn.GetAsync<AuditInfo>(request.WorkflowId);

        if (workflow == null)
        {
            return;
        }

        var isUnSubmitted = workflow.Status.IsUnSubmitted();
        // The step's Persons collection is picked now, but the HasAudited filter is deferred until
        // UpdateTasksAsync enumerates it.
        IEnumerable<HandlerPerson> auditPersons = isUnSubmitted
            ? []
            : workflow.Flow.Steps.ElementAt(workflow.Flow.Current).Persons
                .Where(p => !p.HasAudited());

        // Only unsubmitted forms or forms in Reviewing can be cancelled. Any other status can still be
        // deleted here, with no log and no task cleanup.
        if (!workflow.Status.IsUnSubmitted() && workflow.Status != AuditStatus.Reviewing )
        {
            // Deletion here only sets IsDeleted. Status, flow and tasks are left as they are.
            if (request.IsDeleted)
            {
                workflow.IsDeleted = true;
                await conn.UpdateAsync(workflow);
            }
            else
            {
                // With ShouldNotThrowWhenInvalid the call returns silently instead of raising
                // PreconditionException.
                if (request.ShouldNotThrowWhenInvalid)
                {
                    return ;
                }
                throw new PreconditionException("只能取消未提交或流程中的流程单");
            }
            return;
        }

        var responsibleUser = await _identityService.GetUserAsync(workflow.ResponsiblePerson);

       if(isUnSubmitted){
            // An unsubmitted form gets a Submit entry at the start step first, so its log shows a
            // submit before the cancel entry.
            _actor.Send<WorkflowLogActor>(new WorkflowLog
            {
                AuditId = workflow.Id,
                UserId = responsibleUser.UserId,
                UserName = responsibleUser.Name,
                StepName = "开始",
                Operation = "提交",
                OperationType = WorkflowActionType.Submit,
                Content = "申请取消",
                OperatedOn = now
            });
        }
        // This must run before Status becomes Abandoned below, or SetWorkflowData's Abandoned
        // check would return the form untouched.
        workflow = SetWorkflowData(workflow, now, request.ReceiptDescription);
        workflow.ModifiedOn = now;
        workflow.ModifiedBy = request.UserId;
        if(isUnSubmitted){
            // An unsubmitted form has no real steps yet, so it gets a fresh two-step start/end
            // flow pointing at the end step.
            workflow.Flow = GetWorkflowSteps(responsibleUser.UserId, responsibleUser.Name, now);
        }
        else{
            // This points Current at the last step. For example, 4 steps gives Current = 3.
            workflow.Flow.Current = workflow.Flow.Steps.Count() - 1;
        }
        workflow.Status = AuditStatus.Abandoned;
        if(request.IsDeleted){
            workflow.IsDeleted = true;
        }
        await conn.UpdateAsync(workflow);
        // A cancelled process schedule is closed in the project's schedule list.
        await conn.ExecuteAsync("update project_schedule set status = @Status where audit_id = @Id", new { Status = ProjectStatus.Canceled, workflow.Id });

        // Remark carries the form's own id. Content is the caller's remark.
        var log = new WorkflowLog
        {
            AuditId = workflow.Id,
            UserId = responsibleUser.UserId,
            UserName = "--",
            StepName = "结束",
            Operation = request.IsDeleted ? "删除项目" : "取消",
            OperationType = request.IsDeleted ? WorkflowActionType.Delete : WorkflowActionType.Cancel,
            Content = request.Remark,
            Remark = workflow.Id,
            OperatedOn = now
        };
        // When a causing workflow is given, its data_key and audit_type are looked up to add a
        // link to its read page. If that form is not found, the log is still sent, but without a
        // link.
        if (!request.CausingWorkflowId.IsNotNullAndEmpty())
        {
            _actor.Send<WorkflowLogActor>(log);
        }
        else
        {
            var model = await conn
                .QueryFirstOrDefaultAsync<AuditModel>("select data_key, audit_type from audit_info where id=@Id",
                    new { Id = request.CausingWorkflowId });
            if (model != null)
            {
                log.AddLink(log.Content,
                    PageUrl.GetWorkflowReadUrl(model.AuditType, request.CausingWorkflowId, model.DataKey),
                    "查看取消详情");
            }
            _actor.Send<WorkflowLogActor>(log);
        }
        // Runs after the form is saved with status Abandoned, so task and to-do cleanup sees the
        // final state.
        await UpdateTasksAsync(workflow, isUnSubmitted, auditPersons, request.IsDeleted);
        // Only receipt-type forms that are cancelled, not deleted, publish
        // ProjectReceiptCancelledEvent.
        if (workflow.AuditType.IsReceiptType(false) && !request.IsDeleted)
        {
            var @event = new ProjectReceiptCancelledEvent
            {
                ProjectPuid = workflow.DataKey,
                UserId = workflow.ResponsiblePerson,
            };
            _actor.Send(new SendEventNotifyCommand(@event));
        }
    }


    /// <summary>
    /// Marks the receipt data as cancelled. A form that is already Abandoned is returned unchanged,
    /// so its end time and remark are not overwritten.
    /// </summary>
    private static AuditInfo SetWorkflowData(AuditInfo workflow, DateTime now, string receiptRemark)
    {
        if (workflow is { Status: AuditStatus.Abandoned })
        {
            return workflow;
        }
        // This mutates the passed instance in place. Audit types other than these two pass through
        // unchanged.
        switch (workflow.AuditType)
        {
            case AuditType.ProjectReceipt:
                // Missing receipt data is created so that CompleteType can be set.
                var data = workflow.Data.ReceiptData ?? new WorkflowReceiptData();
                data.CompleteType = ReceiptCompleteType.Cancelled;
                workflow.Data.ReceiptData = data;
                break;
            case AuditType.ProcessSchedule:
                var scheduleInfo = workflow.Data.ScheduleInfo ?? new ScheduleInfo();
                scheduleInfo.ActualEndTime = now;
                scheduleInfo.ReceiptRemark = receiptRemark;
                workflow.Data.ScheduleInfo = scheduleInfo;
                break;
        }
        return workflow;
    }
    /// <summary>
    /// An unsubmitted form only has the responsible person's tasks to clear. Otherwise each
    /// not-yet-audited person of the current step is cleared. Deletion then soft-deletes every
    /// task_info row of the form.
    /// </summary>
    private async Task UpdateTasksAsync(AuditInfo workflow, bool isUnSubmitted, IEnumerable<HandlerPerson> persons,
        bool isDeleted)
    {
        if (isUnSubmitted)
        {
            await ClearRemainingTaskAsync(workflow,workflow.ResponsiblePerson,isDeleted);
            return;
        }
        
        foreach (var person in persons)
        {
            await ClearRemainingTaskAsync(workflow, person.UserId,isDeleted);
        }

        if (isDeleted)
        {
            const string sql = "update task_info set is_deleted = true, is_latest=false where audit_id=@AuditId";
            await _db.GetConnection().ExecuteAsync(sql, new { AuditId = workflow.Id });
        }
    }

    /// <summary>
    /// This first sends UpdateTaskInfoCommand, which marks the user's tasks Processed as a recall
    /// with to-do elimination. It then takes at most one To-Do row for this user and form and sends
    /// it to EliminateOATaskCommand.
    /// </summary>
    private async Task ClearRemainingTaskAsync(AuditInfo workflow, string userId, bool isDeleted)
    {
        await _mediator.Send(new UpdateTaskInfoCommand
        {
            AuditId = workflow.Id, UserId = userId, IsDeleted = isDeleted, ShouldEliminateTodo = true,
            Status = TaskInfoStatus.Processed,
            IsRecall = true
        });

        var todo = await _db.GetConnection().QueryFirstOrDefaultAsync<TodoInfo>(
            "select * from todo_info where status = @Status and user_id = @UserId and audit_id = @Key",
            new { Status = TodoStatus.ToDo, UserId = userId, Key = workflow.Id });
        if (todo != null)
        {
            _actor.Send(new EliminateOATaskCommand(todo.UserId, todo.Id));
        }
    }

    /// <summary>
    /// Start and end both take receiptTime. The responsible person is recorded as already approved
    /// at the start. The end step has PersonLimit 0 and no persons.
    /// </summary>
    private static WorkflowSteps GetWorkflowSteps(string userId, string userName, DateTime receiptTime)
    {
        return new WorkflowSteps
        {
            Current = 1,
            Steps =
            [
                new WorkflowStep
                {
                    Name = "开始",
                    Rank = 0,
                    Type = WorkflowStepType.Start,
                    StartOn = receiptTime,
                    EndedOn = receiptTime,
                    Persons =
                    [
                        new HandlerPerson
                        {
                            Name = userName,
                            UserId = userId,
                            Status = WorkflowStepStatus.Approval,
                            ProcessedOn = receiptTime
                        }
                    ]
                },
                new WorkflowStep
                {
                    Name = "结束",
                    Rank = 1,
                    Type = WorkflowStepType.End,
                    StartOn = receiptTime,
                    EndedOn = receiptTime,
                    PersonLimit = 0,
                }
            ]
        };
    }
}
