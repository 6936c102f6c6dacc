/*
 * Loads project-center items for projects picked either by numeric id or by puid, and adds
 * per-user state and allowed actions to each one. The handler first runs one SQL query that joins
 * in people, organisation and attribute names. On the same connection it then reads which of those
 * projects the user follows. Through MediatR sub-requests it collects the puids that are changing
 * or scheduling, and from the helper repository it reads power lists and stakeholder sets. A final
 * loop applies all these lookups to each mapped model, and the list keeps the order in which the
 * ids or puids were passed in.
 */
using MediatR;
using Mapster;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Repositories;
using Dapper;
using Mapster;

namespace DrabeVex.Application.Queries;

[RequestPerformanceLogger(10000)]
public class GetProjectCenterModelsQuery : IRequest<IList<IProjectCenterModel>>, ICurrentUserId
{
    public long[] ProjectIdList { get; set; }

    /// <summary>
    /// 根据 puids 获取
    /// </summary>
    public string[] Puids { get; set; }


    public string CurrentUserId { get; set; }

    /// <summary>
    /// Selects projects by numeric id; Puids stays null, so the handler filters on ids.
    /// </summary>
    public GetProjectCenterModelsQuery(params long[] projectIdList)
    {
        ProjectIdList = projectIdList;
    }

    /// <summary>
    /// 根据 puids 获取
    /// </summary>
    /// <param name="puids"></param>
    public GetProjectCenterModelsQuery(params string[] puids)
    {
        Puids = puids;
    }

    /// <summary>
    /// CurrentUserId feeds the follow, power and stakeholder checks; constructors without it leave
    /// it null unless the property is set afterwards.
    /// </summary>
    public GetProjectCenterModelsQuery(string currentUserId, params long[] projectIdList)
    {
        ProjectIdList = projectIdList;
        CurrentUserId = currentUserId;
    }

    /// <summary>
    /// 根据 puids 获取
    /// </summary>
    /// <param name="puids"></param>
    public GetProjectCenterModelsQuery(string currentUserId, params string[] puids)
    {
        CurrentUserId = currentUserId;
        Puids = puids;
    }
}

public class GetProjectCenterModelsHandler : IRequestHandler<GetProjectCenterModelsQuery, IList<IProjectCenterModel>>
{
    private readonly IHelperRepository _helperRepo;
    private readonly IDbContext _db;
    private readonly ISender _sender;
    public GetProjectCenterModelsHandler(IHelperRepository helperRepository, IDbContext db, ISender sender)
    {
        _helperRepo = helperRepository;
        _db = db;
        _sender = sender;
    }


    public async Task<IList<IProjectCenterModel>> Handle(GetProjectCenterModelsQuery request, CancellationToken cancellationToken)
    {
        var currentUserId = request.CurrentUserId;

        // The connection is disposed when Handle returns, and both SQL queries below run on it.
        using var conn = _db.GetConnection("Default");
        // The WHERE clause is chosen at run time: a non-empty Puids array wins, otherwise
        // ProjectIdList is used. array_positions orders rows by where each key appears in the
        // input, so ids [7, 3] return project 7 before 3, and a key passed twice still yields one
        // row. parent_id falls back to 0 when parent_puid is null, and has_children counts only
        // sub-projects that are not deleted. Each project_attribute join adds its own type value,
        // so the same table gives a separate name per column.
        var projects = await conn.QueryAsync<ProjectModel>(@"
                SELECT p.*,
                    u_pl.name AS person_liable,
                    u_ai.name AS assigner,
                    u_mb.name AS manager,
                    u_tt.name AS turn_to_do_person_liable_name,
                    u_cm.name AS compere,
                    u_ac.name AS accepter,
                    u_cr.name AS created_name,
                    u_mo.name AS modified_name,
                    u_le.name AS leader,
                    org_au.org_name AS accountability_unit,
                    org_au.org_full_path AS accountability_unit_full_name,
                    org_ad.org_name AS acceptance_department,
                    org_cr.org_name AS created_by_org_name,
                    pa_type.name AS type_name,
                    pa_cat.name AS category_name,
                    pa_lev.name AS level_name,
                    get_project_group_names(p.id) AS group_names,
                    get_project_other_person_liable_names(p.id) AS other_person_liable_names,
                    case when p.parent_puid is not null then (select id from project where puid=p.parent_puid) else 0 end as parent_id,
                    exists(select id from project where parent_puid=p.puid and is_deleted=false)as has_children,
                    exists(select id FROM project_schedule ps WHERE ps.project_puid=p.puid) as has_schedule
                FROM project p
                    LEFT JOIN user_info u_pl ON u_pl.user_id = p.person_liable_id
                    LEFT JOIN user_info u_ai ON u_ai.user_id = p.assigner_id
                    LEFT JOIN user_info u_mb ON u_mb.user_id = p.manage_by
                    LEFT JOIN user_info u_tt ON u_tt.user_id = p.turn_to_do_person_liable_id
                    LEFT JOIN user_info u_cm ON u_cm.user_id = p.compere_id
                    LEFT JOIN user_info u_ac ON u_ac.user_id = p.accepter_id
                    LEFT JOIN user_info u_cr ON u_cr.user_id = p.created_by
                    LEFT JOIN user_info u_mo ON u_mo.user_id = p.modified_by
                    LEFT JOIN user_info u_le ON u_le.user_id = p.leader_id
                    LEFT JOIN organization_info org_au ON org_au.org_number = p.accountability_unit_id
                    LEFT JOIN organization_info org_ad ON org_ad.org_number = p.acceptance_department_id
                    LEFT JOIN organization_info org_cr ON org_cr.org_number = p.created_by_org
                    LEFT JOIN project_attribute pa_type ON pa_type.type = 10 AND pa_type.code = p.type_code
                    LEFT JOIN project_attribute pa_cat ON pa_cat.type = 40 AND pa_cat.code = p.category_code
                    LEFT JOIN project_attribute pa_lev ON pa_lev.type = 30 AND pa_lev.code = p.level_code
            "
                + (request.Puids is { Length: > 0 }
                ? @"
                WHERE p.puid = ANY(@Puids) 
                ORDER BY array_positions(@Puids,p.puid::text)
            "
                : @"
                WHERE p.id = ANY(@Ids) 
                ORDER BY array_positions(@Ids,p.id)
            "), new { Ids = request.ProjectIdList, Puids = request.Puids, UserId = currentUserId });

        var projectIds = projects.Select(p => p.Id).ToArray();
        // Returns only the loaded projects that the current user follows; the hash set keeps the
        // lookups in the loop cheap.
        var followedIds = (await conn.QueryAsync<long>(
            "select pf.project_id from project_follow pf where pf.user_id=@userId and pf.project_id = ANY (@ids)",
            new { userId = currentUserId, ids = projectIds })).ToHashSet();

        // Mapping keeps the SQL order, and puidList is built from it to drive the puid-based
        // lookups below.
        var list = projects.Select(p => p.FastMapTo<IProjectModel, IProjectCenterModel>()).ToList();
        var puidList = list.Select(s => s.Puid).ToArray();

        var projectPuidsOfCurrentUserStakeholder = await _helperRepo.CheckProjectPuidsOfUserStakeholderAsync(currentUserId, puidList);

        var changingPuids = (await _sender.Send(new GetChangingProjectsQuery(puidList), cancellationToken)).ToHashSet();

        // Each power result becomes a map from puid to a set of user ids; ToDictionary throws if
        // the repository returns the same puid twice.
        var projectPuidWithChangePowersDict = (await _helperRepo.GetProjectPuidWithChangePowersAsync(puidList))
            .ToDictionary(s => s.Puid, s => s.ChangePowers.ToHashSet());

        var projectPuidWithAddPowersDict = (await _helperRepo.GetProjectPuidWithAddPowersAsync(puidList))
            .ToDictionary(s => s.Puid, s => s.AddPowers.ToHashSet());

        var schedulingPuids = (await _sender.Send(new GetSchedulingProjectsQuery(puidList), cancellationToken)).ToHashSet();

        var projectPuidWithSchedulePowersDict = (await _helperRepo.GetProjectPuidWithSchedulePowersAsync(puidList))
            .ToDictionary(s => s.Puid, s => s.SchedulePowers.ToHashSet());

        var projectPuidWithReceiptTurnPowersDict = (await _helperRepo.GetProjectPuidWithReceiptTurnPowersAsync(puidList))
            .ToDictionary(s => s.Puid, s => s.ReceiptTurnPowers.ToHashSet());

        // Secret projects are checked against this id-based set instead of the puid stakeholder
        // list; see the last step of the loop.
        var secretStackHolderProjects = (await _helperRepo.GetSecretProjectStakeholderIds(currentUserId, list.Select(p => p.Id).ToArray())).ToHashSet();

        // Admins skip every power check below, and because of the short-circuit their dictionary
        // entries are never read.
        bool isAdmin = await _helperRepo.IsInRole(currentUserId, "admin");

        foreach (var model in list)
        {
            model.IsFollow = followedIds.Contains(model.Id);
            model.FlowStatus = model.GetProjectFlowStatus();
            model.IsChangeing = changingPuids.Contains(model.Puid);
            model.ChangeStatus = model.GetChangeStatus();

            model.ItemType = ProjectCenterItemType.Project;

            // A project that has schedules but no sub-projects is still flagged as having
            // children.
            if (model.HasSchedule && !model.HasChildren)
                model.HasChildren = true;

            // Actions is created only when mapping left it null, so any flag the checks below skip
            // keeps its earlier value.
            model.Actions ??= new();

            if (model.IsCanChangeStatus())
            {
                // For a non-admin the indexer needs an entry for this puid; if the entry is
                // missing, a KeyNotFoundException is thrown.
                model.Actions.IsCanAdd = isAdmin || projectPuidWithAddPowersDict[model.Puid].Contains(currentUserId);
                model.Actions.IsCanChange = isAdmin || projectPuidWithChangePowersDict[model.Puid].Contains(currentUserId);
            }


            // The schedule action is weighed only when this puid is not already scheduling and the
            // model's status allows it.
            if (!schedulingPuids.Contains(model.Puid) &&
                model.IsCanScheduleStaus())
            {
                model.Actions.IsCanSchedule = isAdmin || projectPuidWithSchedulePowersDict[model.Puid].Contains(currentUserId);
            }

            if (model.IsCanTurnReceiptStatus())
            {
                model.Actions.IsCanTurnReceipt = isAdmin || projectPuidWithReceiptTurnPowersDict[model.Puid].Contains(currentUserId);
            }

            model.CurrentUserIsProjectStakeholder = model.IsSecret
               ? secretStackHolderProjects.Contains(model.Id)
               : projectPuidsOfCurrentUserStakeholder.Contains(model.Puid);
        }

        return list;
    }

}
