/*
 * Builds a project report in three steps. It expands the requested IDs to the distinct ancestor
 * IDs of those projects, then loads report rows for that ancestor set in the chosen order. For
 * non-default queries it flags the rows whose IDs were among those originally requested. The rows
 * are then passed to ReportHelper.ReOrderProjects.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetProjectReportHandler : IRequestHandler<GetProjectReportQuery, IEnumerable<ProjectReport>>
{
    private readonly IDbContext _db;
    public GetProjectReportHandler(IDbContext db)
    {
        _db = db;
    }
    public async Task<IEnumerable<ProjectReport>> Handle(GetProjectReportQuery request, CancellationToken cancellationToken)
    {
        var ancestorIds = await GetAncestorIds(request.Ids);
        var data = (await _db.GetConnection("Default").QueryAsync<ProjectReport>(GetSql(request.Order), new { Ids = ancestorIds })).AsEnumerable();

        if (!request.IsDefaultQuery)
        {
            var matchedIds = request.Ids.ToHashSet();
            // Each iteration writes only its own row's IsMatch and reads the shared hash set,
            // which is not changed here. Parallelism is capped at the smaller of ten and the
            // processor count.
            Parallel.ForEach(data, new ParallelOptions { MaxDegreeOfParallelism = Math.Min(Environment.ProcessorCount, 10) }, (project) =>
            {
                project.IsMatch = matchedIds.Contains(project.Id);
            });
        }
        return ReportHelper.ReOrderProjects(data);
    }

    async Task<IEnumerable<long>> GetAncestorIds(long[] ids)
    {
        const string q = "select distinct unnest(ancestor_ids) from project_ancestor where id=ANY(@Ids)";
        var res = await _db.GetConnection("Default").QueryAsync<long>(q, new { Ids = ids });
        return res;
    }

    string GetSql(ProjectOrder order)
    {
        // Only the EndOn order sorts by the view's final_end_on. The other orders sort by columns
        // of the joined project table, and every order breaks ties by id descending.
        var orderPartial = order switch
        {
            ProjectOrder.EndOn => " ORDER BY vpr.final_end_on ASC, vpr.id DESC ",
            ProjectOrder.Status => " ORDER BY p.show_status DESC, p.final_end_on ASC, p.id DESC ",
            _ => " ORDER BY p.created_on DESC, p.id DESC "
        };
        return $"""
select vpr.*, ui.org_full_path as receipt_user_org_full_path 
from vw_project_report vpr
inner join project p on p.id = vpr.id
left join user_info ui on ui.user_id = vpr.receipt_user_id
where vpr.id=ANY(@Ids) {orderPartial}
""";
    }

}
