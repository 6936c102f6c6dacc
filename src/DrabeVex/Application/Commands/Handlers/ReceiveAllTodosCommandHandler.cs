using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Has the OA to-do check send the user's to-dos that are due and not yet delivered, for the
/// given user or else the signed-in one.
/// </summary>
public class ReceiveAllTodosCommandHandler : IRequestHandler<ReceiveAllTodosCommand>
{
    private readonly IActorService _actor;
    private readonly ICurrentUserService _currentUser;

    public ReceiveAllTodosCommandHandler(IActorService actor, ICurrentUserService currentUser)
    {
        _actor = actor;
        _currentUser = currentUser;
    }

    public Task Handle(ReceiveAllTodosCommand request, CancellationToken cancellationToken)
    {
        var userId = request.UserId.IsNullOrWhiteSpace() ? _currentUser.UserId : request.UserId;
        _actor.Send<OATodoCheckActor>(new CheckTodoMessage { UserId = userId });
        return Task.CompletedTask;
    }
}
