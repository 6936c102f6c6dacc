/*
 * Refreshes report data in a fixed order. First, schedule_infos is recomputed for
 * closed_project_report rows that have any schedule element whose show_status is not '80'. Second,
 * connected audit_info rows whose current flow step differs from their linked receipt take that
 * receipt's flow. Finally, the materialized view mvw_project_report is refreshed. The first two
 * steps log and swallow their errors so the view refresh still runs, but an error in the view
 * refresh propagates.
 */
using Dapper;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Handlers;

public class RefreshProjectReportHandler : IRequestHandler<RefreshProjectReportCommand> {
    private readonly IDbContext _db;
    private readonly ILogger<RefreshProjectReportCommand> _logger;
    public RefreshProjectReportHandler(ILogger<RefreshProjectReportCommand> logger, IDbContext db) {
        _db = db;
        _logger = logger;
    }
    public async Task Handle(RefreshProjectReportCommand request, CancellationToken cancellationToken) {
        _logger.LogInformation("开始刷新项目报表试图");
        await RefreshClosedProjectScheduleReportAsync();
        await RefreshConnectedAuditFlowStepIndexAsync();
        // In PostgreSQL, REFRESH ... CONCURRENTLY needs a unique index on the view and lets
        // readers keep querying it during the refresh.
        await _db.GetConnection().ExecuteAsync("REFRESH MATERIALIZED VIEW CONCURRENTLY mvw_project_report", commandTimeout: 3600 /*一个小时*/);
        _logger.LogInformation("项目报表试图刷新完成");
    }

    private async Task RefreshClosedProjectScheduleReportAsync() {
        try {
            await _db.GetConnection().ExecuteAsync(@"
                with abc as (select id, json_array_elements(schedule_infos)->>'show_status' as show_status  from closed_project_report cpr where json_array_length(schedule_infos) > 0)
                update closed_project_report cpr set schedule_infos =get_schedule_report(puid) where id in(select distinct id from abc where show_status != '80')
            ", commandTimeout: 3600);
        }
        catch (Exception e) {
            _logger.LogError(e, "刷新项目报表试图失败");
        }
    }

    private async Task RefreshConnectedAuditFlowStepIndexAsync() {
        try {
            // Only undeleted, connected rows with status 10 are updated, and only when their
            // flow's current value differs from the linked row's.
            const string sql = "update audit_info ai set flow = ai2.flow from audit_info ai2 where ai.connect_receipt_id=ai2.id and ai.is_deleted=false and ai.status=10 and ai.is_connected and ai.flow->>'current' != ai2.flow->>'current'";
            await _db.GetConnection().ExecuteAsync(sql, commandTimeout: 600);
        }
        catch (Exception e) {
            _logger.LogError(e, "关联回执流程状态处理异常");
        }
    }
}
