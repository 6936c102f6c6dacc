/*
 * Queries for one third-party user and for a filtered list of them.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries;

public class GetThridPartyUserQuery : IRequest<ThridPartyUser>
{
    public string UserId { get; set; }
    public string FromSource { get; set; }
    public string Id { get; set; }
}

/// <summary>
/// Calling the constructor with no ids gives UserIds an empty array rather than null.
/// </summary>
public class GetThridPartyUsersQuery(params string[] userIds) : IRequest<IEnumerable<ThridPartyUser>>
{
    public string[] UserIds { get; set; } = userIds;
    public string FromSource { get; set; }
}
