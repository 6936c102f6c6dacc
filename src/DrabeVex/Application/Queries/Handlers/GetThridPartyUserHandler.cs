/*
 * Handles the single and list third-party user queries. A single lookup goes by key when Id is
 * set; otherwise it returns the first row matching both UserId and FromSource. The list lookup
 * starts from an always-true predicate and appends an array match on user ids and an equality on
 * source, each only when that filter is present.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries.Handlers;

public class GetThridPartyUserHandler : IRequestHandler<GetThridPartyUserQuery, ThridPartyUser>,
    IRequestHandler<GetThridPartyUsersQuery, IEnumerable<ThridPartyUser>>
{
    private readonly IDbContext _db;

    public GetThridPartyUserHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<ThridPartyUser> Handle(GetThridPartyUserQuery request, CancellationToken cancellationToken)
    {
        return await GetUserInfoAsync(request);
    }

    private async Task<ThridPartyUser> GetUserInfoAsync(GetThridPartyUserQuery request)
    {
        using var conn = _db.GetConnection();
        if (request.Id.IsNotNullAndWhiteSpace())
        {
            return await conn.GetAsync<ThridPartyUser>(request.Id);
        }

        // Without an Id, both UserId and FromSource must match the same row.
        return await conn.Where<ThridPartyUser>(user =>
                user.UserId == request.UserId && user.FromSource == request.FromSource)
            .FirstOrDefaultAsync();
    }

    public async Task<IEnumerable<ThridPartyUser>> Handle(GetThridPartyUsersQuery request,
        CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        var query = conn.Where<ThridPartyUser>(u => true);

        // An empty id array skips this filter, so a query built with no ids and no source returns
        // every third-party user.
        if (request.UserIds.Any())
        {
            query = query.And("user_id=ANY(@UserIds)", new {request.UserIds});
        }

        if (request.FromSource.IsNotNullAndWhiteSpace())
        {
            query = query.And("from_source=@FromSource", new {request.FromSource});
        }

        return await query.QueryAsync();
    }
}
