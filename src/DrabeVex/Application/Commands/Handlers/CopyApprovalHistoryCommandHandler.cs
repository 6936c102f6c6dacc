/*
 * Forwards a copy-approval-history request to WorkflowLogActor, after an optional delay when
 * DelayMileTime is positive. A null delay skips the wait.
 */
using MediatR;
using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

public class CopyApprovalHistoryCommandHandler : IRequestHandler<CopyApprovalHistoryCommand>
{
    private readonly IActorService _actorService;
    public CopyApprovalHistoryCommandHandler(IActorService actor)
    {
        _actorService = actor;
    }

    public async Task Handle(CopyApprovalHistoryCommand request, CancellationToken cancellationToken)
    {
        if (request.DelayMileTime > 0)
        {
            // If cancellation is requested during the wait, Task.Delay throws and the request is
            // never sent.
            await Task.Delay(request.DelayMileTime.Value, cancellationToken);
        }
        _actorService.Send<WorkflowLogActor>(request);
    }
}
