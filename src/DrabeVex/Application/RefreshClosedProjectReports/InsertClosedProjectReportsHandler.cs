/*
 * Rebuilds the closed-project report rows for one project. In a single transaction it deletes the
 * rows whose ancestor_id is the project id, then inserts fresh rows computed by get_project_report
 * for every non-deleted project under that ancestor.
 */
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using MediatR;

namespace DrabeVex.Application.RefreshClosedProjectReports;

public class InsertClosedProjectReportsHandler : IRequestHandler<InsertClosedProjectReportCommand>
{
    private readonly IDbContext _db;

    public InsertClosedProjectReportsHandler(IDbContext db)
    {
        _db = db;
    }

    //并发插入
    public async Task Handle(InsertClosedProjectReportCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection("Default");
            
        // The connection is opened explicitly before BeginTransaction is called.
        conn.Open(); //手动打开连接,使连接获得的持久性
        using var tran = conn.BeginTransaction();
        // The delete and the insert are sent as one command on the transaction. Nothing is kept
        // unless Commit is reached.
        await conn.ExecuteAsync(@"
            delete from closed_project_report where ancestor_id = @Id;
            with abc as (select (get_project_report(puid)).* from project where ancestor_id = @Id and is_deleted = false)
            insert into closed_project_report select * from abc;
        ", new { Id = request.ProjectId }, tran);

        tran.Commit();
    }
}
