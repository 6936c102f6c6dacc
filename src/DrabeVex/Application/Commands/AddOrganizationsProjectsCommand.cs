/*
 * Requests linking a project, by its Puid, to an organization for the current user, returning a
 * CommandResult.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddOrganizationsProjectsCommand : IRequest<CommandResult>, ICurrentUserId
{
    public string OrganizationId { get; set; }

    public string ProjectPuid { get; set; }

    public string CurrentUserId { get; set; }
}
