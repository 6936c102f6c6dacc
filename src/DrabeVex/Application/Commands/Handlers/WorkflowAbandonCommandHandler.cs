using DrabeVex.Actors;
using DrabeVex.Domain.Events;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Abandons a form that is not yet submitted (the form's state machine refuses any other), logs
/// it and publishes WorkflowAbandonedEvent (issue and change forms then drop their new projects).
/// A user's abandon closes the responsible person's task and to-do; a system abandon (a receipt
/// replaced by a new one) leaves them to the caller, which moves or cancels them itself.
/// </summary>
public class WorkflowAbandonCommandHandler : IRequestHandler<WorkflowAbandonCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly IActorService _actor;

    public WorkflowAbandonCommandHandler(IDbContext db, IDateTime time, IActorService actor)
    {
        _db = db;
        _time = time;
        _actor = actor;
    }

    public async Task Handle(WorkflowAbandonCommand request, CancellationToken cancellationToken)
    {
        var workflow = request.Workflow;
        var now = _time.Now;
        workflow.Abandon(request.CurrentProcessPersonId, now);

        // Only the state is written: a system abandon comes with the form as its caller last
        // changed it.
        using (var conn = _db.GetConnection())
        {
            await conn.ExecuteAsync(
                "update audit_info set status = @Status, modified_on = @ModifiedOn, modified_by = @ModifiedBy where id = @Id",
                new { workflow.Status, workflow.ModifiedOn, workflow.ModifiedBy, workflow.Id });
        }

        var step = workflow.Flow?.Steps?.Any() == true ? workflow.Flow.GetStep() : null;
        var evt = new WorkflowAbandonedEvent
        {
            Workflow = workflow,
            UserId = request.UserId,
            CurrentProcessPersonId = request.CurrentProcessPersonId,
            CreatedOn = now,
            StepName = step?.Name,
            StepId = step?.Id,
            Operation = WorkflowActionType.Abandon.GetDescription()
        };
        _actor.Send<WorkflowLogActor>(evt);
        _actor.Publish(evt);

        if (!request.SystemAbandon)
        {
            _actor.Update(new UpdateTaskInfoCommand
            {
                Workflow = workflow,
                UserId = request.UserId,
                Status = TaskInfoStatus.Abandoned,
                ShouldEliminateTodo = true
            });
        }
    }
}
