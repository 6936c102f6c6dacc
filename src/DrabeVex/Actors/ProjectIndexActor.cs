/*
 * Turns refresh-index requests into index-write messages. For a RefreshProjectIndex, it finds the
 * project's level-one ancestor through ProjectIdTree and sends a WriteProjectIndex to a child
 * ProjectIndexWriteActor. OnApply only logs any exception from WriteAsync and does not rethrow it.
 * WriteAsync awaits nothing, and the index writing itself happens in the child actor.
 */
using DrabeVex.Actors.Messages;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using NorvoRix.Actors;
using DrabeVex.Services;
using Microsoft.Extensions.DependencyInjection;
using Proto;
using Proto.DependencyInjection;

using NodaTime;

namespace DrabeVex.Actors
{
    /// <summary>
    /// 项目索引刷新Actor
    /// </summary>
    public class ProjectIndexActor : PersistActor
    {
        private readonly ILogger<ProjectIndexActor> _logger;
        private readonly ProjectIdTree _projectIdTree;
        private readonly INorvoRixActorService _baseActorService;
        public ProjectIndexActor(IActorProvider provider, ProjectIdTree tree, INorvoRixActorService baseActorService, ILogger<ProjectIndexActor> logger) : base(provider, logger)
        {
            _logger = logger;
            _projectIdTree = tree;
            _baseActorService = baseActorService;
        }
        public async override Task OnApply(object message, IContext context)
        {
            _logger.LogInformation("{actor} 刷新项目索引 {@message}", ActorId, message);
            if (message is RefreshProjectIndex m)
            {
                try
                {
                    await WriteAsync(m.ProjectId, context);
                }
                catch (Exception ex)
                {
                    _logger.LogError("创建项目时发生错误: {@ex}", ex);
                }
            }
            _logger.LogInformation("{actor} 刷新项目索引", ActorId);
        } 
        public Task WriteAsync(long projectId, IContext context)
        {
            // LevelOf gives the project's depth in the tree; any level below 1 ends the method
            // with nothing sent.
            var count = _projectIdTree.LevelOf(projectId); //输出完整索引
            if (count < 1)
            {
                return Task.CompletedTask;
            }
            long ancestorProjectId;
            if (count > 1)
            {
                // The first element of AncestorsOf is taken as the level-one ancestor, so this
                // depends on that sequence starting at the top of the tree; a level-1 project is
                // its own ancestor.
                ancestorProjectId = _projectIdTree.AncestorsOf(projectId).First(); //输出相关一级索引
            }
            else
            {
                ancestorProjectId = projectId;
            }
            // The message is sent fire-and-forget, so errors inside the writer never reach the
            // catch in OnApply.
            var pid = _baseActorService.GetChildActor<ProjectIndexWriteActor>(context, 10); //分布式并行                
            context.Send(pid, new WriteProjectIndex() { AncestorProjectId = ancestorProjectId, ProjectId = projectId });                

            return Task.CompletedTask;
        }
    }
}
