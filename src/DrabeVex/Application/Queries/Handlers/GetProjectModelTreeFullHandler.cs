/*
 * Builds the flat, ordered node list for a project tree view and can interleave each project's
 * schedules into it. Handle either loads the id range that holds the requested project's branch
 * or, when sub-ids are given, hands off to FilterProjectsAsync, which loads only the projects
 * listed as ancestors of those ids. Both paths get project models from the mediator for the
 * current user. When schedules are requested, each project that has any is followed by a synthetic
 * group node and then by its schedules, whose level and parent puid are rewritten so they hang
 * under that group.
 */
using Dapper;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetProjectModelTreeFullHandler : IRequestHandler<GetProjectModelTreeFullQuery, IEnumerable<IProjectCenterModel>> {
    /// <summary>
    /// Supplies the LevelOf, AncestorsOf and NextOf lookups that Handle uses to turn a project id
    /// into an id range.
    /// </summary>
    private readonly ProjectIdTree _tree;
    private readonly IDbContext _db;
    private readonly ISender _sender;
    private readonly ICurrentUserService _currentUser;

    public GetProjectModelTreeFullHandler(ProjectIdTree tree, IDbContext db, ISender sender,
        ICurrentUserService currentUser) {
        _tree = tree;
        _db = db;
        _sender = sender;
        _currentUser = currentUser;
    }

    public async Task<IEnumerable<IProjectCenterModel>> Handle(GetProjectModelTreeFullQuery request,
        CancellationToken cancellationToken) {
        // A non-empty SubIds switches entirely to the filtered view, while null or empty SubIds
        // falls through to the range load.
        if (request.SubIds is { Length: > 0 }) {
            var list = await FilterProjectsAsync(request, cancellationToken);
            return list;
        }

        var beginId = request.Id;
        var level = _tree.LevelOf(beginId);
        // Below level 1, the start moves to the first id AncestorsOf returns, so the range begins
        // at that ancestor instead of at the requested project.
        if (level > 1) {
            beginId = _tree.AncestorsOf(beginId).First();
        }

        var nextId = _tree.NextOf(beginId);

        // One connection serves both the range query and the schedule query, and it is disposed
        // when Handle returns.
        using var conn = _db.GetConnection();
        // The range is half-open and skips deleted rows: beginId 5 and nextId 9 select ids 5, 6, 7
        // and 8 in ascending order.
        var idList =
            await conn.QueryAsync<long>(
                "select p.id from project p where p.id>=@id and p.id<@nextParentId and p.is_deleted=false order by p.id",
                new {
                    id = beginId,
                    nextParentId = nextId
                });
        var projectList = await _sender.Send(new GetProjectCenterModelsQuery(_currentUser.UserId, idList.ToArray()),
            cancellationToken);

        if (!request.IncludeSchedule) {
            return projectList;
        }

        var projectPuidList = projectList.Select(s => s.Puid).ToArray();

        // Only schedule ids and project puids are read here, to decide which projects get a group
        // node; the full schedule rows come from a separate mediator query for each such project.
        var queryData = await conn.QueryAsync( "select id, project_puid from project_schedule where project_puid = ANY(@puidList)", new { puidList = projectPuidList});
        // Maps each project puid to its schedule ids; projects without schedules get no key and so
        // get no group node.
        var scheduleGroupsDict = queryData.GroupBy(s => s.project_puid, s => s.id).ToDictionary(s => s.Key, s => s);

        var result = new List<IProjectCenterModel>();
        foreach (var project in projectList) {
            result.Add(project);
            if (scheduleGroupsDict.TryGetValue(project.Puid, out var idGroup)) {
                // The group node's Id is the first schedule id times 100 (schedule 7 gives 700),
                // its Puid is the project puid plus "_group", and it sits one level below the
                // project.
                result.Add(new ProjectCenterModel {
                    Id = idGroup.First()! * 100,
                    Puid = project.Puid + "_group",
                    ParentPuid = project.Puid,
                    ItemType = ProjectCenterItemType.ScheduleGroup,
                    Title = "过程调度",
                    HasChildren = true,
                    ShowStatus = ProjectShowStatus.Normal,
                    IdLevel = project.IdLevel + 1,
                    CompletedOn = null,
                });
                var scheduleList = await _sender.Send(new GetProjectSchedulesForProjectCenterQuery(project.Puid),
                    cancellationToken);

                foreach (var schedule in scheduleList) {
                    // Each schedule moves two levels below its project and under the group puid,
                    // gets fixed placeholder text in the unit and person fields, and takes a
                    // FlowStatus derived from its Status.
                    schedule.IdLevel = project.IdLevel + 2;
                    schedule.ParentPuid = project.Puid + "_group";
                    schedule.TypeName = "过程调度";
                    schedule.AccountabilityUnit = "--";
                    schedule.Assigner = "--";
                    schedule.Manager = "--";
                    schedule.ItemType = ProjectCenterItemType.Schedule;
                    schedule.FlowStatus = schedule.Status.GetFlowStatus();
                }

                result.AddRange(scheduleList);
            }
        }

        // The order is each project, then its group node, then its schedules, repeated project by
        // project.
        return result;
    }

    /// <summary>
    /// Builds the group node and schedules for one project found by id; here the group Id is the
    /// project id times 100 (id 12 gives 1200), and the levels are fixed at 2 and 3 rather than
    /// taken from the project's IdLevel.
    /// </summary>
    private async Task<IEnumerable<IProjectCenterModel>> GetProjectSchedulesAsync(long id) {
        var result = new List<IProjectCenterModel>();
        var puid = await _db.GetConnection().ExecuteScalarAsync<string>("select puid from project where id=@Id",
            new {
                Id = id
            });
        result.Add(new ProjectCenterModel {
            Id = id * 100,
            Puid = puid + "_group",
            ParentPuid = puid,
            ItemType = ProjectCenterItemType.ScheduleGroup,
            Title = "过程调度",
            HasChildren = true,
            ShowStatus = ProjectShowStatus.Normal,
            IdLevel = 2,
            CompletedOn = null,
        });
        var scheduleList = await _sender.Send(new GetProjectSchedulesForProjectCenterQuery(puid));

        foreach (var schedule in scheduleList) {
            schedule.IdLevel = 3;
            schedule.ParentPuid = puid + "_group";
            schedule.TypeName = "过程调度";
            schedule.AccountabilityUnit = "--";
            schedule.Assigner = "--";
            schedule.Manager = "--";
            schedule.ItemType = ProjectCenterItemType.Schedule;
            schedule.FlowStatus = schedule.Status.GetFlowStatus();
        }

        result.AddRange(scheduleList);

        return result;
    }

    public async Task<IEnumerable<IProjectCenterModel>> FilterProjectsAsync(GetProjectModelTreeFullQuery request,
        CancellationToken cancellationToken) {
        // When every SubId equals the requested id, only that project's group node and schedules
        // are returned, without the project node itself.
        if (request.SubIds.All(id => id == request.Id)) {
            var schedules = await GetProjectSchedulesAsync(request.Id);
            return schedules;
        }

        var exceptSelfIds = request.SubIds.Where(id => id != request.Id);
        if (!exceptSelfIds.Any()) {
            return Enumerable.Empty<IProjectCenterModel>();
        }

        using var conn = _db.GetConnection();
        // Flattens the ancestor_ids arrays of all matched rows into one deduplicated list of
        // project ids to load.
        var idsWithParent = await conn.QueryAsync<long>(
            "select distinct unnest(ancestor_ids) from project_ancestor pa where id=ANY(@Ids)",
            new {
                Ids = exceptSelfIds.ToArray()
            });
        var projectList = await _sender.Send(new GetProjectCenterModelsQuery(_currentUser.UserId, idsWithParent.ToArray()),
            cancellationToken);

        // Sorting gives an output in ascending project id, whatever order the mediator returned.
        var sortedProjectList= projectList.OrderBy(p => p.Id);

        // Without schedules, the projects keep the HasSchedule and HasChildren values the mediator
        // supplied.
        if (!request.IncludeSchedule) {
            return sortedProjectList;
        }

        var projectPuidList = sortedProjectList.Select(s => s.Puid).ToArray();

        var queryData = await conn.QueryAsync( "select id, project_puid from project_schedule where project_puid = ANY(@puidList)", new { puidList = projectPuidList });
        var scheduleGroupsDict = queryData.GroupBy(s => s.project_puid, s => s.id)
            .ToDictionary(s => s.Key, s => s);

        var result = new List<IProjectCenterModel>();
        foreach (var project in sortedProjectList) {
            project.HasSchedule = scheduleGroupsDict.ContainsKey(project.Puid);
            // HasChildren is judged only within the loaded set: it is true when another loaded
            // project names this one as its parent or when it has schedules.
            project.HasChildren = projectList.Any(p => p.ParentPuid == project.Puid) || project.HasSchedule;
            result.Add(project);
            if (scheduleGroupsDict.TryGetValue(project.Puid, out var idGroup)) {
                result.Add(new ProjectCenterModel {
                    Id = idGroup.First()! * 100,
                    Puid = project.Puid + "_group",
                    ParentPuid = project.Puid,
                    ItemType = ProjectCenterItemType.ScheduleGroup,
                    Title = "过程调度",
                    HasChildren = true,
                    ShowStatus = ProjectShowStatus.Normal,
                    IdLevel = project.IdLevel + 1,
                    CompletedOn = null,
                });
                var scheduleList = await _sender.Send(new GetProjectSchedulesForProjectCenterQuery(project.Puid),
                    cancellationToken);

                foreach (var schedule in scheduleList) {
                    schedule.IdLevel = project.IdLevel + 2;
                    schedule.ParentPuid = project.Puid + "_group";
                    schedule.TypeName = "过程调度";
                    schedule.AccountabilityUnit = "--";
                    schedule.Assigner = "--";
                    schedule.Manager = "--";
                    schedule.ItemType = ProjectCenterItemType.Schedule;
                    schedule.FlowStatus = schedule.Status.GetFlowStatus();
                }

                result.AddRange(scheduleList);
            }
        }

        return result;
    }
}
