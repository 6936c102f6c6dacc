/*
 * Searches the project_report_search table for project IDs and counts. Condition building is
 * shared with the project search through GetProjectSearchConditionsAsync, called with isReport
 * true. Keywords come from segmenting the free-text query. The resulting SQL conditions are ANDed
 * after an inner join to project, whose columns drive ordering and paging. The request object
 * itself is the Dapper parameter source.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Services;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class SearchProjectReportsHandler : IRequestHandler<SearchProjectReportsQuery, IEnumerable<long>>, IRequestHandler<SearchProjectReportsCountQuery, int>
{
    private readonly IDbContext _db;
    private readonly ISegmenterService _segmenter;
    public SearchProjectReportsHandler(IDbContext db, ISegmenterService segmenter)
    {
        _db = db;
        _segmenter = segmenter;
    }

    public async Task<int> Handle(SearchProjectReportsCountQuery request, CancellationToken cancellationToken)
    {
        var conditions = await request.GetProjectSearchConditionsAsync(_db, request.CurrentUserId, GetKeyWords(request.Q), isReport: true);
        var sql = $"select count(s.id) from project_report_search s";
        if(request.IsProjectCenterSearch)
        {
            // Project-center counts use distinct p.ancestor_id values instead of rows, so several
            // matching descendants of one ancestor count once.
            sql = $"select count(distinct p.ancestor_id) from project_report_search s";
        }
        sql += " inner join project p on p.id = s.id";
        if (conditions.Count > 0)
        {
            sql += " where " + string.Join(" AND ", conditions);
        }
        var count = await _db.GetConnection("Default").ExecuteScalarAsync<int>(sql, request);
        return count;
    }

    public async Task<IEnumerable<long>> Handle(SearchProjectReportsQuery request, CancellationToken cancellationToken)
    {
        var conditions = await request.GetProjectSearchConditionsAsync(_db, request.CurrentUserId, GetKeyWords(request.Q), isReport: true);
        var sql = $"select s.id from project_report_search s";
        sql += " inner join project p on p.id = s.id";
        if (request.AncestorIds is not null && request.AncestorIds.Length > 0)
        {
            // AncestorIds limits rows to those whose ancestor_id is in the list. Because it is
            // appended after the shared conditions, a non-empty list always produces a WHERE
            // clause.
            conditions = conditions.Append(" s.ancestor_id=ANY(@AncestorIds)").ToArray();
        }
        if (conditions.Count > 0)
        {
            sql += " where " + string.Join(" AND ", conditions);
        }
        sql += LimitPartialSql(request);
        var list = await _db.GetConnection("Default").QueryAsync<long>(sql, request);
        return list;
    }

    IEnumerable<string> GetKeyWords(string q)
    {
        // A blank query gives no keywords. Otherwise the result is the segmenter's output with
        // blank pieces removed.
        return q.IsNotNullAndWhiteSpace()
           ? _segmenter.Cut(q, false, true).Where(w => w.IsNotNullAndWhiteSpace())
           : Enumerable.Empty<string>();
    }

    static string LimitPartialSql(IPagedProjectsSearch p)
    {
        var sql = p.Order switch
        {
            ProjectOrder.EndOn => " ORDER BY p.final_end_on ASC,p.id DESC ",
            ProjectOrder.Status => " ORDER BY p.show_status DESC,p.final_end_on ASC,p.id DESC ",
            _ => " ORDER BY p.created_on DESC, p.id DESC "
        };
        // Page is 1-based: Limit 20 with Page 3 gives OFFSET 40.
        sql += $" LIMIT {p.Limit} OFFSET {(p.Page - 1) * p.Limit}";
        return sql;
    }
}
