/*
 * Recomputes the stored display status ("light") of projects. UpdateProjectLightMessage refreshes
 * one project and, optionally, its ancestors. UpdateAllProjectLightMessage first marks overdue
 * schedules, then walks every non-deleted, non-closed project level by level from 5 down to 1.
 * Each refresh loads the project and asks IProjectService for the computed status. It writes the
 * status only when it changed, then publishes RefreshProjectIndexNotify so the project index is
 * rebuilt. Per-project failures are logged and skipped, so one bad project does not stop a batch.
 */
using System.Collections.Concurrent;
using System.Data;
using Dapper;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Notifications;
using DrabeVex.Database;
using DrabeVex.Repositories;
using DrabeVex.Services;
using NorvoRix.Actors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Proto;
using Proto.DependencyInjection;

namespace DrabeVex.Actors
{
    /// <summary>
    /// 项目灯Actor
    /// </summary>
    public class ProjectLightActor : PersistActor
    {
        private readonly IDbContext _db;
        private readonly IProjectRepository _repo;
        private readonly IProjectService _service;
        private readonly IActorService _actorService;
        private readonly ProjectIdTree _projectIdTree;
        private readonly ILogger<ProjectLightActor> _logger;
        public ProjectLightActor(IDbContext db
            , IProjectRepository repo
            , IProjectService service
            , IActorProvider provider
            , ProjectIdTree projectIdTree
            , IActorService actorService
            , ILogger<ProjectLightActor> logger)
            : base(provider, logger)
        {
            _db = db;
            _repo = repo;
            _service = service;
            _projectIdTree = projectIdTree;
            _actorService = actorService;
            _logger = logger;
        }
        /// <summary>
        /// 刷新项目灯状态
        /// </summary>
        /// <param name="message"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override async Task OnApply(object message, IContext context)
        {
            _logger.LogInformation("{actor} 开始刷新项目灯 {@message}", ActorId, message);
            switch (message)
            {
                case UpdateProjectLightMessage msg:
                    // A ProjectId of 0 or less is ignored, and nothing is refreshed.
                    if (msg.ProjectId > 0)
                    {
                        await RefreshProjectShowStatusAsync(msg.ProjectId);
                        //计算相关祖先
                        if (msg.IsIncludeAncestors)
                        {
                            // Ancestors are refreshed in descending id order after the project
                            // itself; for ancestor ids 3, 17 and 42 the order is 42, 17, 3.
                            var ancestors = _projectIdTree.AncestorsOf(msg.ProjectId).OrderByDescending(s => s);//按深度倒序
                            foreach (var ancestor in ancestors)
                            {
                                await RefreshProjectShowStatusAsync(ancestor);
                            }
                        }
                    }
                    break;
                case UpdateAllProjectLightMessage msg:
                    _logger.LogInformation("更新超期过程调度为红灯...");
                    // Runs before the project loop, so overdue schedule rows are already updated
                    // when project statuses are recomputed.
                    await RefreshProjectScheduleRedShowStatusAsync();
                    _logger.LogInformation("开始更新所有项目灯状态...");
                    //更新所有项目灯状态
                    var sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    // The loop runs for levels 5, 4, 3, 2, 1 in that order; projects whose
                    // id_level falls outside 1–5 are never visited here.
                    var idLevel = 5;
                    while (idLevel > 0)
                    {
                        IEnumerable<long> ids;
                        using (var conn = _db.GetConnection())
                        {
                            // The materialized view is refreshed on every level pass, so each
                            // query excludes projects closed up to that moment. PostgreSQL's
                            // CONCURRENTLY option needs a unique index on the view and does not
                            // block readers.
                            await conn.ExecuteAsync("REFRESH MATERIALIZED VIEW CONCURRENTLY mvw_closed_projects", commandType: CommandType.Text);
                            // Selects this level's project ids that are not deleted and not listed
                            // as closed, in ascending id order.
                            var result = await conn.QueryAsync<long>(@"SELECT p.id FROM project p WHERE p.is_deleted=false AND p.id_level=@idLevel and NOT EXiSTS (SELECT id FROM mvw_closed_projects where id=p.id) ORDER BY p.id ASC", new { idLevel });
                            ids = result;
                        }
                        _logger.LogInformation($"开始更新第{idLevel}层的{ids.Count()}个项目的灯状态...");
                        foreach (var id in ids)
                        {
                            // Projects are refreshed one at a time; each call catches its own
                            // errors, so the loop always continues.
                            await RefreshProjectShowStatusAsync(id);
                        }
                        idLevel--;
                    }
                    sw.Stop();
                    _logger.LogInformation("更新所有项目灯状态，共耗时:{Elapsed}", sw.Elapsed);
                    break;
            }
            _logger.LogInformation("{actor} 完成刷新项目灯 {@message}", ActorId, message);
        }
        private async Task RefreshProjectShowStatusAsync(long id)
        {
            try
            {
                var project = await _repo.GetProjectAsync(id);
                // An id with no stored project is dropped silently, with no write and no
                // notification.
                if (project is null)
                {
                    return;
                }
                var showStatus = await _service.ComputeProjectShowStausAsync(id);
                // Skipping unchanged statuses avoids both a database write and an index refresh
                // for that project.
                if (project.ShowStatus != showStatus)
                {
                    using (var conn = _db.GetConnection())
                    {
                        await conn.ExecuteAsync("update project set show_status=@showStatus where id=@id", new { id, showStatus });
                    }

                    //广播项目灯更新消息
                    _actorService.Publish(new RefreshProjectIndexNotify() { ProjectId = id });
                }
            }
            catch (Exception ex)
            {
                // Any exception, from loading, computing or updating, is logged and swallowed
                // here.
                _logger.LogError("项目 {id} 灯状态更新失败,{@exception}", id, ex);
            }
        }
        private async Task RefreshProjectScheduleRedShowStatusAsync()
        {
            using (var conn = _db.GetConnection())
            {
                // Sets show_status to 40 on every schedule whose status is not 0 or 80, whose
                // end_on is before today and which is not already at 40; rows already at 40 are
                // left untouched.
                await conn.ExecuteAsync("update project_schedule set show_status=40 where status NOT IN(0,80) and show_status!=40 and end_on<current_date", commandType: CommandType.Text);
            }
        }
    }
}
