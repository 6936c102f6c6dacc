/*
 * Builds a filtered, paged list of chat records. Each filter set on the request (audit id, chat
 * id, title text) adds one condition with And, and the page is then read newest first by
 * CreatedOn.
 */
using DrabeVex.Domain;
using DrabeVex.Database;
using Dapper.Smoothie;

namespace DrabeVex.Application.Queries.Handlers;

public class GetChatInfosQueryHandler :IRequestHandler<GetChatInfosQuery, IEnumerable<ChatInfo>>
{
    private readonly IDbContext _db;

    public GetChatInfosQueryHandler(IDbContext db)
    {
        _db=db;
    }

    public async Task<IEnumerable<ChatInfo>> Handle(GetChatInfosQuery request, CancellationToken cancellationToken)
    {
        var orm = _db.GetConnection().DbSet<ChatInfo>();

        // Audit id uses an empty check, while chat id and title text use a whitespace check. A
        // filter that is skipped puts no limit on that field.
        if (!request.AuditId.IsNullOrEmpty())
        {
            orm = orm.And(chat => chat.AuditId == request.AuditId);
        }

        if (!request.ChatId.IsNullOrWhiteSpace())
        {
            orm = orm.And(chat => chat.Id == request.ChatId);
        }

        if (!request.Q.IsNullOrWhiteSpace())
        {
            orm = orm.And(chat => chat.Title.Contains(request.Q));
        }

        // With no filters set, every chat is eligible and only the paging from the request limits
        // the result.
        var data = await orm.Paged(request).OrderByDescing(o=>o.CreatedOn).QueryAsync();
        return data;
    }
}
