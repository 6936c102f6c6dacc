/*
 * Carries a list of user ids, a project puid and the acting user's id as a MediatR request that
 * yields a CommandResult.
 */
using NorvoRix.Actors;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddUsersProjectsCommand : IRequest<CommandResult>, IUserIdListRequest
{
    public IEnumerable<string> UserIds { get; set; } = default!;

    public string ProjectPuid { get; set; } = default!;

    public string CurrentUserId { get; set; } = default!;
}
