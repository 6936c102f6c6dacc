/*
 * MediatR request with no response carrying an array of user ids and the caller's id.
 */
using MediatR;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands;

public class UpsertUserIdBlacklistCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; } = null!;

    public string[] UserIds { get; set; } = null!;
}
