/*
 * Counts system messages for CurrentUserId using the same search fields as GetSystemMessagesQuery,
 * without paging.
 */
namespace DrabeVex.Application.Queries;

using DrabeVex.Application.Interfaces;
using MediatR;

public class GetSystemMessageCountQuery : IRequest<int>,  ICurrentUserId, ISystemMessageSearch
{
    public string CurrentUserId { get; set; }
    public bool? IsDeleted { get; set; } 
    public bool? IsPublished { get; set; } 
    public string Q { get; set; }
}
