/*
 * Grants a set of users access to a project. The repository receives all user IDs, the project
 * Puid and the granting user in one call, and then ProjectViewerChanged is published for that
 * Puid. Success is returned once both calls complete.
 */
using DrabeVex.Repositories;
using MediatR;
using DrabeVex.Application.Notifications;

namespace DrabeVex.Application.Commands.Handlers;

public class AddUsersProjectsHandler
    : IRequestHandler<AddUsersProjectsCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly IPublisher _publisher;


    public AddUsersProjectsHandler(
        IProjectRepository repo,
        IPublisher publisher) {
        _repo = repo;
        _publisher = publisher;
    }

    public async Task<CommandResult> Handle(AddUsersProjectsCommand request, CancellationToken cancellationToken) {
        await _repo.InsertUsersProjectsAsync(request.UserIds, request.ProjectPuid, request.CurrentUserId);
        await _publisher.Publish(new ProjectViewerChanged(request.ProjectPuid), cancellationToken);
        return CommandResult.SuccessResult;
    }
}
