/*
 * MediatR request carrying a user id and a list of permission models, answered with a
 * CommandResult.
 */
using MediatR;
using DrabeVex.Application.Models;

namespace DrabeVex.Application.Commands;

public class UpdateUserPermissionsCommand : IRequest<CommandResult>
{
    public string UserId { get; set; } = null!;

    public IEnumerable<PermissionModel> PermissionModels { get; set; } = null!;
}
