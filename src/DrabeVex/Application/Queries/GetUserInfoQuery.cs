/*
 * Queries for short user entries by a set of ids and for one full user record, answered by a
 * single handler through the IDbContext connection.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries;

public class GetUserInfosQuery: IRequest<IEnumerable<PersonItem>>
{
    public string[] UserIds { get; set; }
}

public class GetUserInfoQuery: IRequest<IUserInfo>
{
    public string UserId { get; set; }
}

public class GetUserInfosQueryHandler :
    IRequestHandler<GetUserInfosQuery, IEnumerable<PersonItem>>,
    IRequestHandler<GetUserInfoQuery, IUserInfo>
{
    private readonly IDbContext _db;

    public GetUserInfosQueryHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<PersonItem>> Handle(GetUserInfosQuery request, CancellationToken cancellationToken)
    {
        // A null or empty id list returns an empty sequence without querying. Otherwise the ids
        // are passed as one array parameter and matched with = ANY, returning only user_id and
        // name.
        if (request.UserIds?.Any()!=true)
        {
            return Enumerable.Empty<PersonItem>();
        }
        
        return await _db.GetConnection().QueryAsync<PersonItem>("select user_id, name from user_info where user_id=ANY(@UserIds)", new {request.UserIds});
    }

    public async Task<IUserInfo> Handle(GetUserInfoQuery request, CancellationToken cancellationToken)
    {
        // Looks up UserInfo by the UserId marked as its key; UserInfo is mapped to the
        // vw_user_info table.
        return await _db.GetConnection().GetAsync<UserInfo>(request.UserId);
    }
}
