/*
 * Requests a status change for the project with this Puid, optionally naming a TransferToUserId.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpdateProjectStatusCommand : IRequest<CommandResult>, ICurrentUserId, NorvoRix.Actors.IActorHash
{
    public UpdateProjectStatusCommand(ProjectStatus status, string userId, string puid)
    {
        Status = status;
        CurrentUserId = userId;
        Puid = puid;
    }
    public string CurrentUserId { get; set; }

    public string Puid { get; set; }

    public ProjectStatus Status { get; set; }

    public string TransferToUserId { get; set; }

    public string HashBy()
    {
        // Keys by Puid, falling back to CurrentUserId only when Puid is null; an empty Puid is
        // still used as the key.
        return Puid ?? CurrentUserId;
    }
}
