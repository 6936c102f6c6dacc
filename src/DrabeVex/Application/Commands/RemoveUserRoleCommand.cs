/*
 * MediatR request naming a user and a role, also carrying the caller's identifier through
 * ICurrentUserId.
 */
using MediatR;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands;

public class RemoveUserRoleCommand : IRequest<CommandResult>, ICurrentUserId
{
    public string UserId { get; set; } = null!;
    public string Role { get; set; } = null!;
    public string? CurrentUserId { get; set; }
}
