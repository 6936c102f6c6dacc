/*
 * Paged list request for system messages, defaulting to page 1 with 15 rows. It shares its search
 * fields with GetSystemMessageCountQuery through ISystemMessageSearch, so a page and its total can
 * be built from the same filters.
 */
namespace DrabeVex.Application.Queries;

using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;

public class GetSystemMessagesQuery : IRequest<IEnumerable<MessageInfo>>,IPageFilter, ICurrentUserId, ISystemMessageSearch
{
    public string CurrentUserId { get; set; }
    public bool? IsDeleted { get; set; } 
    public bool? IsPublished { get; set; } 
    public string Q { get; set; }
    public int Page { get; set; } = 1;
    public int Limit { get; set; } = 15;
}
