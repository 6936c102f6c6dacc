/*
 * Searches project_search for project IDs and counts. It keeps only projects that also have at
 * least one matching row in project_report_search whose ancestor_id is the project. The same
 * condition list is applied twice: once to the outer alias s, and once rewritten for alias ss
 * inside an EXISTS subquery. Both handlers log the final SQL and dispose the connection after the
 * query.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Services;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Queries.Handlers;

public class SearchProjectsHandler : IRequestHandler<SearchProjectsQuery, IEnumerable<long>>, IRequestHandler<SearchProjectsCountQuery, int>
{
    private readonly IDbContext _db;
    private readonly ILogger<SearchProjectsHandler> _logger;
    private readonly ISegmenterService _segmenter;
    public SearchProjectsHandler(IDbContext db, ILogger<SearchProjectsHandler> logger, ISegmenterService segmenter)
    {
        _db = db;
        _logger = logger;
        _segmenter = segmenter;
    }

    public async Task<int> Handle(SearchProjectsCountQuery request, CancellationToken cancellationToken)
    {
        var conditions = await request.GetProjectSearchConditionsAsync(_db, request.CurrentUserId, GetKeyWords(request.Q));
        var sql = $"select count(s.id) from project_search s";
        sql += " inner join project p on p.id = s.id";
        if (conditions.Count > 0)
        {
            var condition = string.Join(" AND ", conditions);
            sql += " where " + condition;
            // The rewrite points any "select 1 from project_search" subquery at the report table
            // and renames " s." prefixes to " ss.". The added leading space lets a prefix at the
            // very start match too, so "s.name like" becomes " ss.name like". Prefixes on p. are
            // not renamed, so inside EXISTS they still refer to the outer project row.
            var reportCondition = (" " + condition).Replace("select 1 from project_search", "select 1 from project_report_search").Replace(" s.", " ss.");
            // With no conditions, the EXISTS check is not added, and every project_search row
            // joined to project is counted.
            sql += $" and exists(select id from project_report_search ss where ancestor_id = s.id and {reportCondition}) ";
        }

        _logger.LogInformation($"search count sql: {sql}");
        // The using declaration disposes the connection when the method returns, after the awaited
        // scalar query has completed.
        using var conn = _db.GetConnection("Default");
        return await conn.ExecuteScalarAsync<int>(sql, request);
    }

    public async Task<IEnumerable<long>> Handle(SearchProjectsQuery request, CancellationToken cancellationToken)
    {
        var conditions = await request.GetProjectSearchConditionsAsync(_db, request.CurrentUserId, GetKeyWords(request.Q));
        var sql = $"select s.id from project_search s";
        sql += " inner join project p on p.id = s.id";
        if (conditions.Count > 0)
        {
            var condition = string.Join(" AND ", conditions);
            sql += " where " + condition;
            var reportCondition = (" " + condition).Replace("select 1 from project_search", "select 1 from project_report_search").Replace(" s.", " ss.");
            sql += $" and exists(select id from project_report_search ss where ancestor_id = s.id and {reportCondition}) ";
        }
        // Ordering and paging come last, after the EXISTS clause, so they apply to the whole
        // filtered result.
        sql += LimitPartialSql(request);

        _logger.LogInformation($"search sql: {sql}");
        using var conn = _db.GetConnection("Default");
        var list = await conn.QueryAsync<long>(sql, request);
        return list;
    }

    IEnumerable<string> GetKeyWords(string q)
    {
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
        // Page 1 with Limit 10 gives OFFSET 0, and Page 2 gives OFFSET 10.
        sql += $" LIMIT {p.Limit} OFFSET {(p.Page - 1) * p.Limit}";
        return sql;
    }

}
