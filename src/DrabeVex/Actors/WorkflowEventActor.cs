/*
 * Handles project workflow events. SaveProjectsRequest creates the event's not-yet-stored projects
 * through NewProjectActor. When IsCascadeApprovalled is set, the same event is mapped to an issue
 * event and issued. IssueProjectsRequest issues directly, and Ping is answered with Pong. Issuing
 * sends one IssueProjectRequest per project to a single child IssueProjectActor. Exceptions in
 * either branch are logged and not rethrown, so the sender gets no failure signal.
 */
using System.Collections.Concurrent;
using DrabeVex.Actors.Messages;
using DrabeVex.Application;
using DrabeVex.Domain;
using DrabeVex.Application.Notifications;
using DrabeVex.Events;
using DrabeVex.Repositories;
using NorvoRix.Actors;
using DrabeVex.Application.Mappings;
using MediatR;
using Microsoft.Extensions.Options;
using Proto;
using Proto.DependencyInjection;

namespace DrabeVex.Actors
{
    /// <summary>
    /// 工作流事件Actor
    /// </summary>
    public class WorkflowEventActor : PersistActor
    {
        /// <summary>
        /// Passed as the second argument to GetChildActor when the issuing child is obtained.
        /// </summary>
        const int MAX_ISSUE_COUNT = 10;
        private readonly IProjectRepository _repo;
        private readonly INorvoRixActorService _actorService;
        private readonly IIdentityService _identityService;
        private readonly ILogger<WorkflowEventActor> _logger;
        public WorkflowEventActor(IProjectRepository repo
            , INorvoRixActorService actorService
            , IActorProvider provider
            , IIdentityService identityService
            , ILogger<WorkflowEventActor> logger)
            : base(provider, logger)
        {
            _logger = logger;
            _repo = repo;
            _actorService = actorService;
            _identityService = identityService;
        }
        /// <summary>
        /// 处理工作流事件
        /// </summary>
        /// <param name="message"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override async Task OnApply(object message, IContext context)
        {
            _logger.LogInformation("{actor} {@message}", ActorId, message);
            switch (message)
            {
                case SaveProjectsRequest npr:
                    try
                    {
                        //保存项目 
                        await SaveProjects(npr.Event);
                        #region 级联下发
                        // Cascade issuing happens only after SaveProjects completes; if saving
                        // throws, the catch is reached first and nothing is issued.
                        if (npr.Event.IsCascadeApprovalled)
                        {
                            IssueProjects(context, npr.Event.FastMapTo<SaveProjectsEvent, IssueProjectsEvent>());
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("处理项目创建异常: {@ex}", ex);
                    }
                    break;
                case IssueProjectsRequest ipr:
                    try
                    {
                        IssueProjects(context, ipr.Event);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("处理项目下发异常: {@ex}", ex);
                    }
                    break;
                case Ping m:
                    context.Respond(new Pong());
                    break;
            }
        }

        private void IssueProjects(IContext context, IssueProjectsEvent message)
        {
            // Every project goes to the same child pid, sent in list order without waiting for any
            // reply.
            var pid = _actorService.GetChildActor<IssueProjectActor>(context, MAX_ISSUE_COUNT);
            foreach (var project in message.Projects)
            {
                context.Send(pid, new IssueProjectRequest()
                {
                    Project = project,
                    DownTime = message.EventCreationDate,
                    CurrentUserId = message.UserId
                });
            }
        }

        private async Task SaveProjects(SaveProjectsEvent message)
        {
            #region 保存项目                    
            _logger.LogInformation(message.AuditType == AuditType.ProjectChange ? "收到项目变更提交事件: {@evt}" : "收到项目下发提交事件: {@evt}", message);

            // All field fills and Id assignments below are applied to the objects returned by
            // Clone.
            var projects = message.Projects.Clone();
            var createUser = await _identityService.GetUserAsync(message.UserId);
            var projectIdDic = new Dictionary<string, long>();
            // Collects each Puid, plus its ParentPuid when present, so one query preloads both the
            // projects and their parents. For A (parent P) and B (no parent), the lookup is [A, P,
            // B].
            var puids = projects.SelectMany(p => p.ParentPuid.IsNotNullAndWhiteSpace() ? new[] { p.Puid, p.ParentPuid } : new[] { p.Puid }).ToArray();

            var existsProjects = await _repo.GetProjectsByPuidsAsync(puids); //预加载保存的项目
            // Projects whose Puid is already stored are skipped entirely; this method never
            // updates existing projects.
            var existsIdHash = existsProjects.Select(p => p.Puid).ToHashSet();
            // List order matters: a child that comes after its newly created parent gets the
            // parent's new Id from projectIdDic, while a child listed earlier falls back to the
            // stored parent or its own ParentId.
            foreach (var project in projects)
            {
                if (!existsIdHash.Contains(project.Puid)) //不存在新增
                {
                    #region 填充缺失字段
                    project.WorkflowId = message.AuditId;
                    project.DownUserId = message.UserId;

                    project.CreatedBy = message.UserId;
                    project.CreatedName = createUser.Name;
                    project.CreatedByOrgName = createUser.OrgName;
                    project.CreatedByOrg = createUser.OrgNumber;
                    project.CreatedOn = message.EventCreationDate;

                    project.ModifiedBy = message.UserId;
                    project.ModifiedOn = message.EventCreationDate;
                    if (project.ParentPuid.IsNotNullAndEmpty())
                    {
                        // A parent created earlier in this event takes precedence over a stored
                        // one. If the parent is neither created here nor stored, the ParentId
                        // already on the project is kept.
                        project.ParentId = projectIdDic.ContainsKey(project.ParentPuid) ? projectIdDic[project.ParentPuid] : existsProjects.FirstOrDefault(p => p.Puid == project.ParentPuid)?.Id ?? project.ParentId;
                    }
                    #endregion  
                    var request = project.MapTo<NewProjectRequest>();
                    // Status is forced to Created, whatever value was mapped from the project.
                    request.Status = ProjectStatus.Created;
                    // A failed request throws out of the loop to OnApply's catch. Projects created
                    // before it stay saved, and the remaining ones are not processed.
                    var response = await _actorService.RequestAsync<NewProjectActor, NewProjectResponse>(request); //交由NewProjectActor处理
                    project.Id = response.Id;
                    // Records Puid to Id so later children in this event can resolve this project
                    // as their parent.
                    projectIdDic[project.Puid] = project.Id;

                    // Each new project triggers an index refresh and a light refresh that includes
                    // its ancestors.
                    _actorService.Publish(new RefreshProjectIndexNotify() { ProjectId = project.Id }); //刷新project_index
                    _actorService.Send<ProjectLightActor>(new UpdateProjectLightMessage() { ProjectId = project.Id, IsIncludeAncestors = true }); //刷新project_light                        

                }
            }
            #endregion
        }
    }
}
