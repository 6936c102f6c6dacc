/*
 * MediatR request carrying one user identifier, answered with a CommandResult.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddLatelyUserCommand : IRequest<CommandResult>
{
    public string UserId { get; set; } = null!;
}
