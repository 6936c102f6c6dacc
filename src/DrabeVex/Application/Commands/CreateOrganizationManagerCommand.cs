/*
 * MediatR request pairing one organization number with a list of user ids, exposed through
 * IUserIdListRequest.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class CreateOrganizationManagerCommand : IRequest<CommandResult>, IUserIdListRequest
{
    public IEnumerable<string> UserIds { get; set; } = null!;
    public string OrgNumber { get; set; } = null!;
}
