/*
 * Requests following the project with this id.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddUserProjectFollowCommand : IRequest<CommandResult>
{
    public long ProjectId { get; set; }
}
