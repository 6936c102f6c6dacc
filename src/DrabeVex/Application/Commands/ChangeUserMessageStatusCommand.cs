/*
 * Four MediatR requests with no response, each carrying the caller through ICurrentUserId: one
 * targets a single user message by id, two take arrays of ids, and one takes no ids at all.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

public class ChangeUserMessageStatusCommand : IRequest, ICurrentUserId
{
    public string? CurrentUserId { get; set; }
    public string Id { get; set; } = null!;
}

public class BatchChangeUserMessageStatusCommand : IRequest, ICurrentUserId
{
    public string? CurrentUserId { get; set; }
    /// <summary>
    /// Defaults to an empty array rather than null, so a request built without ids carries zero
    /// ids.
    /// </summary>
    public string[] Ids { get; set; } = Array.Empty<string>();
}

public class BatchRemoveUserMessageStatusCommand : IRequest, ICurrentUserId
{
    public string? CurrentUserId { get; set; }
    public string[] Ids { get; set; } = Array.Empty<string>();
}

public class BatchReadAllUserMessageStatusCommand : IRequest, ICurrentUserId
{
    public string? CurrentUserId { get; set; }
}
