/*
 * Counts a user's messages for CurrentUserId with the same HasRead and Q filters as
 * GetUserMessagesQuery, without paging.
 */
namespace DrabeVex.Application.Queries;

using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;

public class GetUserMessageCountQuery : IRequest<int>,  ICurrentUserId, IUserMessageSearch
{
    public string CurrentUserId { get; set; }
    public bool? HasRead { get; set; }
    public string Q { get; set; }
}
