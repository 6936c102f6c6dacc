/*
 * MediatR request with no response naming one organization number and the calling user.
 */
using MediatR;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands;

public class SyncOrgFullPathCommand : IRequest, ICurrentUserId
{
    public string OrgNumber { get; set; } = null!;
    public string? CurrentUserId { get; set; }
}
