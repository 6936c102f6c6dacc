/*
 * Removes the current user's follow of a project. It then publishes an in-process
 * RefreshProjectIndexNotify and a ProjectUnfollowEvent on the event bus that names the current
 * user. Unlike the follow handler, it does not look up the project first and does not catch
 * exceptions. A failure in any step therefore propagates to the caller, and the steps after it are
 * skipped.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Notifications;
using DrabeVex.Events;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class RemoveUserProjectFollowsCommandHandler
    : IRequestHandler<RemoveUserProjectFollowCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly ICurrentUserService _currentUserService;
    private readonly IEventBus _bus;
    private readonly IPublisher _publisher;

    public RemoveUserProjectFollowsCommandHandler(IProjectRepository repo,
        ICurrentUserService currentUserService,
        IEventBus bus,
        IPublisher publisher) {
        _repo = repo;
        _currentUserService = currentUserService;
        _bus = bus;
        _publisher = publisher;
    }

    public async Task<CommandResult> Handle(RemoveUserProjectFollowCommand request, CancellationToken cancellationToken) {
        await _repo.DeleteProjectFollowAsync(request.ProjectId, _currentUserService.UserId);
        await _publisher.Publish(new RefreshProjectIndexNotify {
            ProjectId = request.ProjectId
        }, cancellationToken);
        var e = new ProjectUnfollowEvent { ProjectId = request.ProjectId, UnfollowBy = _currentUserService.UserId };
        await _bus.PublishAsync(e, cancellationToken);
        return CommandResult.SuccessResult;
    }
}
