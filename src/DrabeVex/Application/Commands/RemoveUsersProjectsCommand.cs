/*
 * Carries one user id, a project puid and the acting user's id as a MediatR request that yields a
 * CommandResult.
 */
using NorvoRix.Actors;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class RemoveUsersProjectsCommand : IRequest<CommandResult>, ICurrentUserId
{
    /// <summary>
    /// 被移除观察者的用户的ID
    /// </summary>
    public string UserId { get; set; } = default!;

    /// <summary>
    /// 观察者添加到的项目
    /// </summary>
    public string ProjectPuid { get; set; } = default!;

    public string CurrentUserId { get; set; } = default!;
}
