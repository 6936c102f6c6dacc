/*
 * Returns the distinct ancestor IDs of the requested projects: Dapper binds @Ids from the query's
 * Ids property, and unnest flattens each matching row's ancestor_ids array before duplicates are
 * removed.
 */
using Dapper;
using DrabeVex;
using DrabeVex.Database;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetProjectParentIdTreeHandler(IDbContext db) : IRequestHandler<GetProjectParentIdTreeQuery, IEnumerable<long>>
{
    public async Task<IEnumerable<long>> Handle(GetProjectParentIdTreeQuery request, CancellationToken cancellationToken)
    {
        const string q = "select distinct unnest(ancestor_ids) from project_ancestor where id=ANY(@Ids)";
        var res = await db.GetConnection("Default").QueryAsync<long>(q, request);
        return res;
    }
}
