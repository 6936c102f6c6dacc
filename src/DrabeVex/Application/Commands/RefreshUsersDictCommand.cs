/*
 * An empty MediatR request that returns a CommandResult and carries no data.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class RefreshUsersDictCommand : IRequest<CommandResult>
{
}
