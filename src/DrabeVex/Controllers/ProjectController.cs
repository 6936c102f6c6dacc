/*
 * Exposes the project HTTP endpoints by turning each request into a Mediator query or command,
 * stamping the authenticated user id where the handler needs it. Listing, counting, lookup, follow
 * and delete calls are thin pass-throughs. The children endpoint goes further: with schedules
 * requested, it builds a lazy tree in which a project node gets a synthetic "schedule group"
 * child, and that group expands into schedule rows read through Dapper on the "Default"
 * connection. The light and stakeholder refresh endpoints only hand work to the actor service and
 * reply with a fixed string.
 */
using Dapper;
using DrabeVex;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Notifications;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// 项目API
/// </summary>
/// <param name="projectIdTree"></param>
[Authorize]
[OpenApiTag("项目模块")]
public class ProjectController(ProjectIdTree projectIdTree) : ApiController
{
    /// <summary>
    /// Used only to compute a node's depth (LevelOf) when building the schedule-aware child list.
    /// </summary>
    private readonly ProjectIdTree _projectIdTree = projectIdTree;

    #region extension query api

    #region query projects

    /// <summary>
    /// 查询项目列表
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [OpenApiOperation("查询项目列表", "查询项目列表")]
    [HttpGet("/api/projects")]
    public Task<IEnumerable<ProjectCenterModel>> GetAsync([FromQuery] ProjectSearchQuery query)
    {
        // Overwrites any CurrentUserId bound from the query string with the authenticated user's
        // id before the handler runs.
        query.CurrentUserId = CurrentUserId;
        return Mediator.Send(query);
    }
    #endregion

    #region NewProject 
    [HttpPost("/x-api/projects")]
    public async Task<string> PostAsync([FromBody] NewProjectRequest request)
    {
        // The request object is passed through as the project unchanged; the handler returns an
        // Id/Error pair rather than throwing.
        var tuple = await Mediator.Send(new CreateNewProjectCommand
        {
            Project = request, //直接使用传入参数，里面默认值业务略麻烦
            UserId = CurrentUserId
        });

        // A null Id is the failure signal: the handler's Error text becomes a
        // PreconditionException, so the fixed success message is only returned after a project id
        // came back.
        if (tuple.Id is null)
        {
            throw new PreconditionException(tuple.Error);
        }

        return "同步成功";
    }
    #endregion

    #region query count
    [OpenApiOperation("查询项目数量", "查询项目数量")]
    [HttpGet("/api/projects-count")]
    public Task<int> GetAsync([FromQuery] ProjectSearchCountQuery query)
    {
        // Same user stamping as the list query, so the count follows the same per-user filtering
        // as the list.
        query.CurrentUserId = CurrentUserId;
        return Mediator.Send(query);
    }
    #endregion

    #region 获取可查询条件列表
    [OpenApiOperation("获取项目查询搜索条件", "获取项目查询搜索条件")]
    [HttpGet("/api/projects/search-options")]
    public async Task<ProjectSearchOptionsModel> GetSearchOptionsAsync()
    {
        var model = new ProjectSearchOptionsModel();

        // Each of the four option lists keeps an attribute when it is in use or not disabled, so a
        // disabled attribute still appears while it is in use; every kept attribute is projected
        // to code, name and remark.
        model.Levels = (await Mediator.Send(new GetProjectAttributesQuery
        {
            AttrType = ProjectAttributeType.Level
        })).Where(t => t.IsInUsing || !t.IsDisabled).Select(t => new SearchOptionModel(t.Code, t.Name, t.Remark));

        model.Types = (await Mediator.Send(new GetProjectAttributesQuery
        {
            AttrType = ProjectAttributeType.Type
        })).Where(t => t.IsInUsing || !t.IsDisabled).Select(t => new SearchOptionModel(t.Code, t.Name, t.Remark));

        model.Groups = (await Mediator.Send(new GetProjectAttributesQuery
        {
            AttrType = ProjectAttributeType.Group
        })).Where(t => t.IsInUsing || !t.IsDisabled).Select(t => new SearchOptionModel(t.Code, t.Name, t.Remark));

        model.Categories = (await Mediator.Send(new GetProjectAttributesQuery
        {
            AttrType = ProjectAttributeType.Category
        })).Where(t => t.IsInUsing || !t.IsDisabled).Select(t => new SearchOptionModel(t.Code, t.Name, t.Remark));

        return model;
    }
    #endregion

    #region delete project 
    /// <summary>
    /// 删除项目
    /// </summary>
    /// <param name="id"></param>
    /// <param name="itemType"></param>
    /// <returns></returns>
    [Authorize(Roles = "admin")]
    [OpenApiOperation("删除项目", "根据项目ID删除项目")]
    [HttpDelete("/api/projects/{id:long}")]
    public Task<CommandResult> DeleteAsync([FromRoute] long id, [FromQuery] ProjectCenterItemType itemType = ProjectCenterItemType.Project)
    {
        // The itemType query value defaults to Project, so callers deleting a project node can
        // omit it.
        return Mediator.Send(new DeleteProjectCommand
        {
            Id = id,
            ItemType = itemType,
            CurrentUserId = CurrentUserId
        });
    }
    #endregion

    #region delete project schedule
    /// <summary>
    /// 删除项目过程调度
    /// </summary>
    /// <param name="scheduleId"></param>
    /// <returns></returns>
    [Authorize(Roles = "admin")]
    [OpenApiOperation("删除项目过程调度", "根据ID删除项目过程调度")]
    [HttpDelete("/api/projects/{scheduleId}")]
    public Task<CommandResult> DeleteProjectScheduleAsync([FromRoute] string scheduleId)
    {
        // Shares the "/api/projects/{segment}" shape with the delete above; in ASP.NET Core
        // routing the long-constrained route takes precedence, so only values that do not parse as
        // a long reach this action.
        return Mediator.Send(new DeleteProjectScheduleCommand
        {
            Id = scheduleId,
            CurrentUserId = CurrentUserId
        });
    }
    #endregion

    [OpenApiOperation("查询项目", "根据项目ID查询项目")]
    [HttpGet("/api/projects/{id:long}")]
    public async Task<IProjectCenterModel?> GetAsync([FromRoute] long id)
    {
        // The query can yield several models; the first is returned, or null when nothing matches.
        var dd = await Mediator.Send(new GetProjectCenterModelsQuery(CurrentUserId, id));
        return dd.FirstOrDefault();
    }

    [OpenApiOperation("查询项目", "根据项目Puid查询项目")]
    [HttpGet("/api/projects/puids/{puid}")]
    public async Task<IProjectCenterModel?> GetAsync([FromRoute] string puid)
    {
        var dd = await Mediator.Send(new GetProjectCenterModelsQuery(CurrentUserId, puid));
        return dd.FirstOrDefault();
    }

    [OpenApiOperation("查询项目", "根据项目Puid获取项目, 多个用逗号分隔")]
    [HttpGet("/api/projects/multi-puids/{puids}")]
    public async Task<IEnumerable<IProjectCenterModel>> BatchGetAsync([FromRoute] string puids)
    {
        // String.Split keeps empty entries, so "a,,b" sends three puids, one of them empty.
        return await Mediator.Send(new GetProjectCenterModelsQuery(CurrentUserId, puids.Split(',')));
    }
    #endregion

    #region follow operation

    /// <summary>
    /// 添加项目关注
    /// </summary>
    /// <param name="id"></param>
    [OpenApiOperation("添加项目关注", "根据当前操作用户和传入的项目ID添加项目关注")]
    [HttpPost("/api/projects/{id:long}/follows")]
    public Task<CommandResult> FollowsProjectAsync([FromRoute] long id)
        => Mediator.Send(new AddUserProjectFollowCommand { ProjectId = id });

    /// <summary>
    /// 取消项目关注
    /// </summary>
    /// <param name="id"></param>
    [OpenApiOperation("取消项目关注", "根据当前操作用户和传入的项目ID取消项目关注")]
    [HttpDelete("/api/projects/{id:long}/follows")]
    public Task<CommandResult> UnFollowsProjectAsync([FromRoute] long id)
        => Mediator.Send(new RemoveUserProjectFollowCommand() { ProjectId = id });
    #endregion

    #region Tree API
    /// <summary>
    /// 获取当前层级的所有项目列表
    /// </summary>
    /// <param name="id"></param>
    /// <param name="subIds"></param>
    [OpenApiOperation("获取当前层级的所有项目列表", "获取当前层级的所有项目列表")]
    [HttpGet("/api/projects/{id:long}/tree-full")]
    public Task<IEnumerable<IProjectCenterModel>> GetFullProjectInfoAsync([FromRoute] long id, [FromQuery] long[] subIds)
        => Mediator.Send(new GetProjectModelTreeFullQuery { Id = id, IncludeSchedule = true, SubIds = subIds });

    /// <summary>
    /// 获取当前层级的所有项目列表
    /// </summary>
    [OpenApiOperation("获取当前层级的所有项目列表", "获取当前层级的所有项目列表")]
    [HttpPost("/api/projects/{id:long}/tree-full")]
    public Task<IEnumerable<IProjectCenterModel>> GetPostFullProjectInfoAsync([FromBody] GetProjectModelTreeFullQuery cmd)
    {
        // IncludeSchedule is forced on whatever the body contains, matching the GET variant.
        cmd.IncludeSchedule = true;
        return Mediator.Send(cmd);
    }

    /// <summary>
    /// 获取子项目列表
    /// </summary>
    /// <param name="_db"></param>
    /// <param name="id"></param>
    /// <returns></returns> 
    [OpenApiOperation("获取子项目列表", "根据当前项目ID查询子级项目列表")]
    [HttpGet("/api/projects/{id:long}/children")]
    public async Task<IEnumerable<IProjectCenterModel>?> GetProjectChildrenAsync(
       [FromServices] IDbContext _db,
       [FromRoute] long id, [FromQuery] ProjectCenterItemType itemType = ProjectCenterItemType.Project, [FromQuery] string? puid = null, [FromQuery] bool includeSchedule = false)
    {
        // Without schedules, the plain child query is returned and itemType and puid are ignored.
        if (!includeSchedule)
        {
            return await Mediator.Send(new GetProjectModelChildrenQuery { Id = id });
        }

        List<IProjectCenterModel> projectModels = new();
        // Depth of the requested node; a synthetic child must sit one level below it.
        int idLevel = _projectIdTree.LevelOf(id);

        switch (itemType)
        {
            case ProjectCenterItemType.Project:
                // Looks up the schedule row for the project's puid; any positive id adds a group
                // node, so a project with no schedule gets no group.
                var schduleOneId = await _db.GetConnection("Default").ExecuteScalarAsync<long>(@"select id from project_schedule where project_puid = @puid", new { puid });
                if (schduleOneId > 0)
                {
                    // The group's Id is the schedule row id times 100 (schedule 7 gives 700) and
                    // carries the project's puid, so expanding it calls back here with
                    // ScheduleGroup and that puid.
                    projectModels.Add(new ProjectCenterModel
                    {
                        Id = schduleOneId * 100,
                        Puid = puid,
                        ItemType = ProjectCenterItemType.ScheduleGroup,
                        Title = "过程调度",
                        HasChildren = true,
                        ShowStatus = ProjectShowStatus.Normal,
                        IdLevel = idLevel + 1
                    });
                }

                // 查询项目模型列表
                var result = await Mediator.Send(new GetProjectModelChildrenQuery { Id = id });
                // Real child projects follow the synthetic group node, so the group is listed
                // first.
                projectModels.AddRange(result);
                break;

            case ProjectCenterItemType.ScheduleGroup:
                // For a group node the route id is the synthetic value, so the real project id is
                // re-read from the puid to get a correct depth.
                id = await _db.GetConnection("Default").QueryFirstOrDefaultAsync<long>("SELECT id FROM project WHERE puid=@puid", new { puid });
                idLevel = _projectIdTree.LevelOf(id);

                // 查询过程调度列表模型
                var cfResult = await Mediator.Send(new GetProjectSchedulesForProjectCenterQuery(puid));
                foreach (var item in cfResult)
                {
                    // Schedules sit two levels below the project: one for the group node, one for
                    // themselves.
                    item.IdLevel = idLevel + 2;
                    item.TypeName = "过程调度";
                    item.AccountabilityUnit = "--";
                    item.Assigner = "--";
                    item.Manager = "--";
                    item.ItemType = ProjectCenterItemType.Schedule;
                    // Maps the schedule status onto a display label for its workflow stage; any
                    // status not listed shows "--".
                    item.FlowStatus = item.Status switch
                    {
                        ProjectStatus.Canceled => "取消",
                        ProjectStatus.Created or ProjectStatus.Sent or ProjectStatus.ProjectExamining => "未下发",
                        ProjectStatus.ProjectPassed or ProjectStatus.TurnToDo or ProjectStatus.Change or ProjectStatus.Changed => "未接收",
                        ProjectStatus.Received or ProjectStatus.TurnToDoReceived or ProjectStatus.Changing => "未提交",
                        ProjectStatus.DelayExaming or ProjectStatus.CancelExaming or ProjectStatus.Submitted or ProjectStatus.ReceiptExamining => "流程中",
                        ProjectStatus.Completed => "已完成",
                        _ => "--"
                    };
                }
                projectModels.AddRange(cfResult);
                break;

            // Schedule nodes are leaves, so an empty list is returned.
            case ProjectCenterItemType.Schedule:
                break;
        }
        return projectModels;
    }

    /// <summary>
    /// 获取子项目列表包含子孙项目
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [OpenApiOperation("获取子项目列表", "根据当前项目ID查询子级项目列表")]
    [HttpGet("/api/projects/{id:long}/all-children")]
    public Task<IEnumerable<IProject>> GetProjectAllChildrenAsync([FromRoute] long id)
        => Mediator.Send(new GetSubProjectsQuery(id, true));
    #endregion        

    #region 刷新项目灯
    /// <summary>
    /// refresh project light
    /// </summary>
    /// <param name="id"></param>
    /// <param name="actor"></param>
    /// <returns></returns>
    [OpenApiOperation("项目灯", "刷新单个项目灯")]
    [HttpGet("/api/projects/refresh-lights/{id:long}")]
    public string RefreshProjectLight([FromRoute] long id, [FromServices] Actors.IActorService actor)
    {
        // Returns "ok" right after handing the request to the actor service, without waiting for a
        // result.
        actor.RefreshProjectLight(id, true);
        return "ok";
    }

    [OpenApiOperation("项目灯", "刷新所有项目灯")]
    [HttpGet("/api/projects/refresh-lights")]
    public string RefreshAllProjectLight([FromServices] Actors.IActorService actor)
    {
        actor.RefreshAllProjectLight();
        return "ok,begin refresh all lights";
    }
    #endregion   

    #region 刷新项目的项目干系人
    /// <summary>
    /// refresh project stakeholders
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    [OpenApiOperation("项目干系人", "刷新单个项目的项目干系人")]
    [HttpGet("/api/projects/{id:long}/refresh-stakeholders")]
    public string RefreshProjectStackHolder([FromServices] Actors.IActorService actor, [FromRoute] long id)
    {
        // Stakeholder refresh is triggered by publishing the project-index notification for this
        // one project.
        actor.Publish(new RefreshProjectIndexNotify { ProjectId = id });
        return "ok,begin refresh project stakeholders";
    }
    [OpenApiOperation("项目干系人", "刷新所有项目的项目干系人")]
    [HttpGet("/api/projects/refresh-all-stakeholders")]
    public async Task<string> RefreshAllProjectStackHolder([FromServices] Actors.IActorService actor, [FromServices] IDbContext db)
    {
        // Loads every non-deleted project id, newest first, with a one-hour command timeout;
        // Dapper buffers results by default, so the ids are in memory before the connection is
        // disposed.
        var ids = default(IEnumerable<long>);
        using (var conn = db.GetConnection("Default"))
        {
            ids = await conn.QueryAsync<long>("SELECT id FROM project WHERE is_deleted=false ORDER BY id DESC", commandTimeout: 3600);
        }
        // Publishes one notification per project from parallel workers, so publication order is
        // not the id order; the response is sent as soon as publishing finishes.
        Parallel.ForEach(ids, (id) => { actor.Publish(new RefreshProjectIndexNotify { ProjectId = id }); });
        return "ok,begin refresh all project stakeholders";
    }
    #endregion
}
