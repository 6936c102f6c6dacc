/*
 * Paged request for a user's messages, defaulting to page 1 with 15 rows. It shares HasRead and Q
 * with GetUserMessageCountQuery through IUserMessageSearch, so the list and the count use
 * identical filters.
 */
namespace DrabeVex.Application.Queries;

using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;

public class GetUserMessagesQuery : IRequest<IEnumerable<UserMessageModel>>,IPageFilter, ICurrentUserId, IUserMessageSearch
{
    public string CurrentUserId { get; set; }
    public bool? HasRead { get; set; }
    public string Q { get; set; }
    public int Page { get; set; } = 1;
    public int Limit { get; set; } = 15;
}
