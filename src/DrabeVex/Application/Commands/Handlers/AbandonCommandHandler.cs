using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Checks that the user may abandon the form, marks the task as processing, then passes the
/// request to the workflow actor, which abandons through WorkflowAbandonCommand.
/// </summary>
public class AbandonCommandHandler : IRequestHandler<AbandonCommand>
{
    private readonly IActorService _actor;
    private readonly ISender _sender;

    public AbandonCommandHandler(IActorService actor, ISender sender)
    {
        _actor = actor;
        _sender = sender;
    }

    public async Task Handle(AbandonCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new CheckWorkflowOperationCommand
        {
            Id = request.Id, UserId = request.UserId, CurrentProcessPersonId = request.CurrentProcessPersonId,
            Action = WorkflowActionType.Abandon
        }, cancellationToken);
        await _sender.Send(new UpdateTaskProcessingCommand(request.Id, request.UserId), cancellationToken);

        await _actor.RequestAsync<WorkflowActor>(request);
    }
}
