/*
 * Carries a project to issue through MediatR, with its down time, change flag and acting user id,
 * and hashes by the project's Puid.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;
using Proto.Router;

namespace DrabeVex.Actors.Messages;

public class IssueProjectRequest : IRequest, ICurrentUserId, IActorHash
{
    public WorkflowProjectModel Project { get; set; } = default!;
    public DateTime DownTime { get; set; }
    public bool IsChanged { get; set; }

    public string? CurrentUserId { get; set; }

    public string HashBy()
    {
        return Project.Puid;
    }
}
