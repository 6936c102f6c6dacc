/*
 * MediatR request carrying one organization number, answered with a CommandResult.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddLatelyOrganizationCommand : IRequest<CommandResult>
{
    public string OrgNumber { get; set; } = null!;
}
