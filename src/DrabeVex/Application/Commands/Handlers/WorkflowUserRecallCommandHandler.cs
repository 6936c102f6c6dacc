/*
 * Lets the responsible person recall a workflow that is not yet fully approved. Handle refuses
 * while the user is chatting. Recall then checks ownership, completion and the mapped model's
 * recall flag, and rejects, resets and re-receives the audit for its responsible person. It
 * rewinds every step from the current one down to the first, saves the record, and only then sends
 * tag, log, event and task-info messages, so a failed check or save sends nothing.
 */
using DrabeVex.Application.Mappings;
using DrabeVex.Domain.Events;
using DrabeVex.Models;
using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

public class WorkflowUserRecallCommandHandler : IRequestHandler<WorkflowUserRecallCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly IIdentityService _identityService;
    private readonly IActorService _actor;

    public WorkflowUserRecallCommandHandler(IDbContext db, IDateTime time, IIdentityService identityService,
        IActorService actor)
    {
        _db = db;
        _time = time;
        _actor = actor;
        _identityService = identityService;
    }

    public async Task Handle(WorkflowUserRecallCommand request, CancellationToken cancellationToken)
    {
        if (request.Workflow.IsChatting(request.UserId))
            throw new PreconditionException("沟通状态下不能执行撤回操作");

        await Recall(request);
    }

    private async Task Recall(WorkflowUserRecallCommand request)
    {
        var audit = request.Workflow;
        var userId = request.UserId;
        var remark = request.Remark;
        var flow = audit.Flow;
        var current = flow.Current;
        var opUserName = await _identityService.GetUserNameAsync(userId);
        var workflowRecalled =
            flow.Steps.ElementAt(current);

        if (userId != audit.ResponsiblePerson)
            throw new PreconditionException("非流程创建人禁止撤回");

        if (flow.IsAllStepsApproved())
            throw new PreconditionException("当前审批单已完成，不能撤回");

        // Ownership and completion are checked before this mapping; the action flags built for
        // this user then decide whether a recall is still allowed.
        var model = audit.FastMapTo<AuditModel>();
        model.InitActions(userId, false);

        if (!model.Actions.IsCanRecall)
            throw new PreconditionException("当前审批单正在沟通中，不能撤回");
        audit.Remark = remark;
        workflowRecalled.EndedOn = _time.Now;

        // Captured before the steps are reset, so the event lists the people on the current step
        // who had not yet acted at the moment of the recall.
        var persons = flow.Steps.ElementAt(flow.Current).Persons.Where(p => !p.HasAudited()).ToList();
        audit.Reject(userId, _time.Now);
        audit.Reset(userId, _time.Now);
        audit.Receive(audit.ResponsiblePerson, _time.Now);

        ResetAuditSteps(flow); //重置全部步骤
        audit.Flow = flow;

        await _db.GetConnection("Default").UpdateAsync(audit);

        var wfe = new WorkflowRecalledEvent
        {
            Persons = persons,
            UserId = userId,
            CreatedOn = _time.Now,
            StepName = "提交人",
            StepId = workflowRecalled.Id,
            Operation = EnumHelper.GetDescription(WorkflowActionType.Recall),
            Workflow = audit,
            Remark = remark
        };
        _actor.Send(new UpsertWorkflowTagsCommand(request.Workflow.Id, true, []));
        _actor.Send<WorkflowLogActor>(wfe);
        _actor.Publish(wfe);
        _actor.Update(new UpdateTaskInfoCommand
        {
            Workflow = wfe.Workflow,
            Status = TaskInfoStatus.Processed,
            UserId = wfe.UserId,
            ShouldEliminateTodo = true,
            IsRecall = true
        });

        return;
    }

    /// <summary>
    /// Walks backward from the current step. Each step loses its start and end times, and every
    /// person returns to Pending with no remark, time or chat. For example, with Current at 2 it
    /// clears steps 2, 1 and 0 and leaves Current at 0.
    /// </summary>
    private void ResetAuditSteps(WorkflowSteps flow)
    {
        var current = flow.Current;
        var currentStep = flow.Steps.ElementAt(current);

        currentStep.EndedOn = null;
        currentStep.StartOn = null;

        foreach (var p in currentStep.Persons)
        {
            p.Status = WorkflowStepStatus.Pending;
            p.Remark = null;
            p.ProcessedOn = null;
            p.ChattingRoomId = string.Empty;
            p.IsChatting = false;
        }

        if (current > 0)
        {
            flow.Current = current - 1;
            ResetAuditSteps(flow);
        }
    }
}
