/*
 * Requests unfollowing the project with this id.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class RemoveUserProjectFollowCommand : IRequest<CommandResult>
{
    public long ProjectId { get; set; }
}
