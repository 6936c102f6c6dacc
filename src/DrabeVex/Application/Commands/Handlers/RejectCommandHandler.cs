/*
 * Validates and forwards a reject. It awaits a Reject-operation check for the user and workflow,
 * then awaits a task-processing update. Only after both succeed does it hand the original request
 * to the workflow actor.
 */
using DrabeVex.Actors;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class RejectCommandHandler : IRequestHandler<RejectCommand>
{
    private readonly IActorService _actor;
    private readonly ISender _sender;

    public RejectCommandHandler(IActorService actor, ISender sender)
    {
        _actor = actor;
        _sender = sender;
    }

    public async Task Handle(RejectCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new CheckWorkflowOperationCommand
        {
            Id = request.Id, UserId = request.UserId, Action = WorkflowActionType.Reject
        }, cancellationToken);
        await _sender.Send(new UpdateTaskProcessingCommand(request.Id, request.UserId), cancellationToken);

        await _actor.RequestAsync<WorkflowActor>(request);
    }
}
