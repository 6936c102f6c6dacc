/*
 * Queries for one third-party organisation by Id or OrgNumber, and for a list filtered by org
 * numbers and source.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries;

public class GetThridPartyOrgQuery : IRequest<ThridPartyOrg>
{
    public string OrgNumber { get; set; }
    public string Id { get; set; }
}

public class GetThridPartyOrgsQuery : IRequest<IEnumerable<ThridPartyOrg>>
{
    public string[] OrgNumbers { get; set; }
    public string FromSource { get; set; }
}
