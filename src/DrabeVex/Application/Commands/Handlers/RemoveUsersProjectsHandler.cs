/*
 * Revokes one user's access to a project. The repository deletes the user-project link by user ID
 * and project Puid, and then ProjectViewerChanged is published for the Puid. Success is returned
 * once both calls complete.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Events;
using DrabeVex.Repositories;
using MediatR;
using DrabeVex.Application.Notifications;

namespace DrabeVex.Application.Commands.Handlers;

public class RemoveUsersProjectsHandler
    : IRequestHandler<RemoveUsersProjectsCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly IPublisher _publisher;

    public RemoveUsersProjectsHandler(
        IProjectRepository repo,
        IPublisher publisher) {
        _repo = repo;
        _publisher = publisher;
    }

    public async Task<CommandResult> Handle(RemoveUsersProjectsCommand request,
        CancellationToken cancellationToken) {
        // This takes a single UserId, while the matching add handler takes a list.
        await _repo.DeleteUsersProjectsAsync(request.UserId, request.ProjectPuid);
        await _publisher.Publish(new ProjectViewerChanged(request.ProjectPuid), cancellationToken);
        return CommandResult.SuccessResult;
    }
}
