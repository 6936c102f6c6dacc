/*
 * MediatR request naming a user and one permission, given as a kind plus an integer value.
 */
using DrabeVex.Security;
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddUserPermissionCommand : IRequest<CommandResult>
{
    public string UserId { get; set; } = null!;

    public PermissionKind Kind { get; set; }
    public int Value { get; set; }
}
