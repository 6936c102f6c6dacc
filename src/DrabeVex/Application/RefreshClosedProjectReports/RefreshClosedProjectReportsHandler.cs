/*
 * Brings the closed-project report tables back in line with the project table, then queues
 * rebuilds one project at a time. It first removes report and search rows whose project is missing
 * or deleted. It then collects the projects that still need a report row and the report rows that
 * still need refreshing. Finally it sends one InsertClosedProjectReportCommand per id through the
 * actor service.
 */
using Dapper;
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using MediatR;

namespace DrabeVex.Application.RefreshClosedProjectReports;

public class RefreshClosedProjectReportsHandler : IRequestHandler<RefreshClosedProjectReportsCommand>
{
    private readonly IDbContext _db;
    private readonly INorvoRixActorService _actor;

    public RefreshClosedProjectReportsHandler(IDbContext db, INorvoRixActorService actor)
    {
        _db = db;
        _actor = actor;
    }

    public async Task Handle(RefreshClosedProjectReportsCommand request, CancellationToken cancellationToken)
    {

        using var conn = _db.GetConnection("Default");

        var deleteCount = await conn.ExecuteAsync(
            @"delete from closed_project_report cpr where not exists(select id from project where id = cpr.id and is_deleted = false)");

        var delete1Count = await conn.ExecuteAsync(
            @"delete from project_search ps where not exists(select * from project where id = ps.id and is_deleted = false)");

        var delete2Count = await conn.ExecuteAsync(
            @"delete from project_report_search ps where not exists(select id from project where id = ps.id and is_deleted = false)");

        // New candidates are non-deleted projects with id_level 1 that need a receipt, have
        // show_status 10 or 11, and have no report row yet.
        IEnumerable<long> targetIds = await conn.QueryAsync<long>(@"
                select id from project p where is_need_receipt and show_status =ANY('{10, 11}') and id_level = 1 and is_deleted=false and not exists(select id from closed_project_report where id = p.id)
            ");
        // These are existing report rows that need a receipt and whose status is neither 0 nor 80;
        // they are rebuilt again.
        var updateIds = await conn.QueryAsync<long>(@"select id from closed_project_report cpr where is_need_receipt and not (status=ANY('{0,80}'))");

        // When queried, the first list excludes ids already in closed_project_report and the
        // second comes only from it, so no id appears in both.
        var idsCollection = targetIds.Concat(updateIds);
        // Ids are split into chunks of 1000. For example, 2500 ids give chunks of 1000, 1000 and
        // 500.
        var idsList = idsCollection.Chunk(1_000);
        // At most 20 chunks are handled at once, and each id inside a chunk is sent as its own
        // command. The call returns once every chunk has been handed off.
        Parallel.ForEach(idsList, new ParallelOptions
        {
            MaxDegreeOfParallelism = 20 //不用很大并发度，数据库压力较大
        }, ids =>
        {
            foreach (long id in ids)
            {
                _actor.Send(new InsertClosedProjectReportCommand
                {
                    ProjectId = id,
                });
            }

        });
    }
}
