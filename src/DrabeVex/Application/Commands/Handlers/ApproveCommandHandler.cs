using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Checks that the user may approve the form as it stands (and on the flow they saw), marks the
/// task as processing, then passes the request to the workflow actor, which approves through
/// WorkflowUserApproveCommand.
/// </summary>
public class ApproveCommandHandler : IRequestHandler<ApproveCommand>
{
    private readonly IActorService _actor;
    private readonly ISender _sender;

    public ApproveCommandHandler(IActorService actor, ISender sender)
    {
        _actor = actor;
        _sender = sender;
    }

    public async Task Handle(ApproveCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new CheckWorkflowOperationCommand
        {
            Id = request.Id, UserId = request.UserId, Flow = request.Flow, Action = WorkflowActionType.Approval
        }, cancellationToken);
        await _sender.Send(new UpdateTaskProcessingCommand(request.Id, request.UserId), cancellationToken);

        await _actor.RequestAsync<WorkflowActor>(request);
    }
}
