/*
 * Links an organization to a project. The command is mapped onto an OrganizationsProjects record,
 * which is stamped with the requesting user and the injected clock's time and inserted.
 * ProjectViewerChanged is then published for the project's Puid so handlers that depend on who can
 * view the project can react. Nothing is checked before the insert, and success is returned once
 * both awaits complete.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Notifications;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class
    AddOrganizationsProjectsHandler : IRequestHandler<AddOrganizationsProjectsCommand, CommandResult> {
    private readonly IProjectRepository _repo;
    private readonly IDateTime _time;
    private readonly IPublisher _publisher;
    private readonly INorvoRixActorService _actor;

    public AddOrganizationsProjectsHandler(
        IProjectRepository repo,
        INorvoRixActorService actor,
        IDateTime time,
        IPublisher publisher) {
        _repo = repo;
        _time = time;
        _actor = actor;
        _publisher = publisher;
    }

    public async Task<CommandResult> Handle(AddOrganizationsProjectsCommand request,
        CancellationToken cancellationToken) {
        var op = request.FastMapTo<OrganizationsProjects>();
        // The audit fields are set after mapping, so they override anything the mapping copied
        // into them.
        op.CreatedBy = request.CurrentUserId;
        op.CreatedOn = _time.Now;
        await _repo.InsertAsync(op);
        await _publisher.Publish(new ProjectViewerChanged(request.ProjectPuid), cancellationToken);
        return CommandResult.SuccessResult;
    }
}
