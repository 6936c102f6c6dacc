/*
 * Forwards each reset request unchanged to the workflow actor and awaits the reply, with no checks
 * or database work of its own.
 */
using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

public class ResetCommandHandler : IRequestHandler<ResetCommand>
{
    private readonly IActorService _actor;

    public ResetCommandHandler(IActorService actor)
    {
        _actor = actor;
    }

    public async Task Handle(ResetCommand request, CancellationToken cancellationToken)
    {
        await _actor.RequestAsync<WorkflowActor>(request);
    }
}
