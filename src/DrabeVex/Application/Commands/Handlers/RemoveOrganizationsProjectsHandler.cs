/*
 * Removes an organization's access to a project. The repository deletes the organization-project
 * link by organization ID and project Puid, and then ProjectViewerChanged is published for that
 * Puid. Success is returned after both calls, with no check that a link existed.
 */
using DrabeVex.Repositories;
using MediatR;
using DrabeVex.Application.Notifications;

namespace DrabeVex.Application.Commands.Handlers;

public class RemoveOrganizationsProjectsHandler
    : IRequestHandler<RemoveOrganizationsProjectsCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly IPublisher _publisher;

    public RemoveOrganizationsProjectsHandler(
        IProjectRepository repo,
        IPublisher publisher) {
        _repo = repo;
        _publisher = publisher;
    }

    public async Task<CommandResult> Handle(RemoveOrganizationsProjectsCommand request,
        CancellationToken cancellationToken) {
        await _repo.DeleteOrganizationsProjectsAsync(request.OrganizationId, request.ProjectPuid);
        await _publisher.Publish(new ProjectViewerChanged(request.ProjectPuid), cancellationToken);
        return CommandResult.SuccessResult;
    }
}
