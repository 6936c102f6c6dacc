/*
 * Requests unlinking a project, by Puid, from an organization.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class RemoveOrganizationsProjectsCommand : IRequest<CommandResult> 
{
    public string OrganizationId { get; set; }

    public string ProjectPuid { get; set; }
}
