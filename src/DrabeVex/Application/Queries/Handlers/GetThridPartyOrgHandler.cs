/*
 * Handles the single and list third-party organisation queries. A single lookup goes by key when
 * Id is set and otherwise returns the first row whose OrgNumber matches. The list lookup starts
 * from an always-true predicate and appends a filter for org numbers and one for source, each only
 * when that filter is set.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries.Handlers;

public class GetThridPartyOrgHandler : IRequestHandler<GetThridPartyOrgQuery, ThridPartyOrg>,
    IRequestHandler<GetThridPartyOrgsQuery, IEnumerable<ThridPartyOrg>>
{
    private readonly IDbContext _db;

    public GetThridPartyOrgHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<ThridPartyOrg> Handle(GetThridPartyOrgQuery request, CancellationToken cancellationToken)
    {
        return await GetOrgInfoAsync(request.Id, request.OrgNumber);
    }

    /// <summary>
    /// Id takes priority: when both Id and OrgNumber are given, OrgNumber is ignored.
    /// </summary>
    private async Task<ThridPartyOrg> GetOrgInfoAsync(string id = "", string orgNumber = "")
    {
        if (id.IsNotNullAndWhiteSpace())
        {
            using var conn = _db.GetConnection();
            return await conn.GetAsync<ThridPartyOrg>(id);
        }
        else
        {
            return await _db.GetConnection().Where<ThridPartyOrg>(user => user.OrgNumber == orgNumber)
                .FirstOrDefaultAsync();
        }
    }

    public async Task<IEnumerable<ThridPartyOrg>> Handle(GetThridPartyOrgsQuery request,
        CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // Starting from a true predicate lets each optional filter be appended with And; with
        // neither filter set, every organisation row is returned.
        var query = conn.Where<ThridPartyOrg>(u => true);

        if (request.OrgNumbers?.Any() == true)
        {
            query = query.And("org_number=ANY(@OrgNumbers)", new {OrgNumbers = request.OrgNumbers});
        }

        if (request.FromSource.IsNotNullAndWhiteSpace())
        {
            query = query.And("from_source=@FromSource", new {request.FromSource});
        }

        return await query.QueryAsync();
    }
}
