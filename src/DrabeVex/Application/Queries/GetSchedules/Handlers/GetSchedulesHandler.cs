/*
 * One handler serves three requests on the Default connection. It lists the schedules of a
 * project, checks whether a single project has an active ProcessSchedule audit, and narrows a list
 * of project puids to those that have one. The last two handlers use the same three statuses,
 * UnSubmitted, UnReceived and Reviewing, so they agree on what counts as scheduling.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries.GetSchedules.Handlers;

public class GetSchedulesHandler: IRequestHandler<GetProjectSchedulesForProjectCenterQuery, IEnumerable<IProjectCenterModel>>, 
    IRequestHandler<GetProjectIsIsSchedulingQuery, bool>, IRequestHandler<GetSchedulingProjectsQuery, IEnumerable<string>>
{
    private readonly IDbContext _db;

    public GetSchedulesHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<IProjectCenterModel>> Handle(GetProjectSchedulesForProjectCenterQuery request, CancellationToken cancellationToken)
    {
        // The inner join drops any schedule whose person_liable_id has no user_info row. The left
        // join keeps schedules that have no matching organization and leaves accountability_unit
        // null for them. final_end_on is simply end_on again, and rows come back in id order.
        var schedules=await _db.GetConnection("Default").QueryAsync<ProjectCenterModel>(
            @"SELECT
								ps.id,
								ps.audit_id AS puid,
								ps.title,
								ps.status,
								ps.show_status,
								ps.end_on,
								ps.end_on AS final_end_on,
								ps.completed_on,
								ps.handler_id,
								ps.person_liable_id,
								u_pl.name as person_liable,
								ps.accountability_unit_id,
								o_au.org_name as accountability_unit,
								ps.created_by,
								ps.created_on,
								ps.modified_by,
								ps.modified_on
							FROM
								project_schedule ps
								inner join user_info u_pl on u_pl.user_id=ps.person_liable_id
								left join organization_info o_au on o_au.org_number=ps.accountability_unit_id
							WHERE
								ps.project_puid =@puid order by ps.id",
            new { puid = request.Puid });

        return schedules;
    }

    /// <summary>
    /// True while a non-deleted ProcessSchedule audit for Puid is in one of the three scheduling
    /// statuses.
    /// </summary>
    public async Task<bool> Handle(GetProjectIsIsSchedulingQuery request, CancellationToken cancellationToken)
    {
        // The enum values are cast to int so they compare with the integer columns. EXISTS returns
        // false rather than null when no row matches.
        var isSchedluling = await _db.GetConnection("Default").ExecuteScalarAsync<bool>("select exists(select id from audit_info where audit_type=@type and status=ANY(@Scheduling) and is_deleted=false and data_key=@Puid)", new { Puid = request.Puid, type = (int)AuditType.ProcessSchedule, Scheduling = new []{ (int)AuditStatus.UnSubmitted, (int)AuditStatus.UnReceived, (int)AuditStatus.Reviewing} });
        return isSchedluling;
    }

    public async Task<IEnumerable<string>> Handle(GetSchedulingProjectsQuery request, CancellationToken cancellationToken)
    {
        // One data_key is returned per matching audit row. With no DISTINCT, a puid with several
        // active audits appears more than once. Puids without one are left out, and no order is
        // set.
        var projects = await _db.GetConnection("Default").QueryAsync<string>(
            "select data_key from audit_info where audit_type=@type and status=ANY(@Scheduling) and is_deleted=false and data_key= ANY(@Puids)",
            new
            {
                Puids = request.Puids, type = (int)AuditType.ProcessSchedule,
                Scheduling = new[] { (int)AuditStatus.UnSubmitted, (int)AuditStatus.UnReceived, (int)AuditStatus.Reviewing }
            });
        return projects;
    }
}
