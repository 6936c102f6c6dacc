/*
 * Queues a project index refresh by sending RefreshProjectIndex with the command's Id to
 * ProjectIndexActor through the actor service. Success is returned as a completed task right after
 * the send, so it does not report whether the refresh later works.
 */
using NorvoRix.Actors;
using DrabeVex.Actors;
using DrabeVex.Actors.Messages;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class WriteProjectIndexHandler : IRequestHandler<WriteProjectIndexCommand, CommandResult> {
    private readonly INorvoRixActorService _actor;
    public WriteProjectIndexHandler(INorvoRixActorService actor) {
        _actor = actor;
    }
    public Task<CommandResult> Handle(WriteProjectIndexCommand request, CancellationToken cancellationToken) {
        _actor.Send<ProjectIndexActor>(new RefreshProjectIndex {
            ProjectId = request.Id,
        });
        return Task.FromResult(CommandResult.SuccessResult);
    }
}
