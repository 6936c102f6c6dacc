/*
 * Forwards issue and change submissions to the actor service. A SaveProjectsEvent with AuditType
 * ProjectIssue or ProjectChange is logged under a label that matches its type. If it carries at
 * least one project, it is wrapped whole in a SaveProjectsRequest and passed to SaveProjects.
 * Other audit types fall to the default branch and do nothing. Nothing is awaited; the method
 * returns a completed task.
 */
using EasyNetQ.AutoSubscribe;
using DrabeVex.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Events;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听下发流程事件, 将查询到的项目列表向actor提交
/// </summary>
public class IssuesProjectsSubmittedHandler : IEventConsumer<SaveProjectsEvent>
{
    private readonly IActorService _actor;
    private readonly ILogger<IssuesProjectsSubmittedHandler> _logger;

    public IssuesProjectsSubmittedHandler(
        IActorService actor,
        ILogger<IssuesProjectsSubmittedHandler> logger)
    {
        _actor = actor;
        _logger = logger;
    }
    public Task ConsumeAsync(SaveProjectsEvent message, CancellationToken cancellationToken = default)
    {
        var projects = message.Projects;
        switch (message.AuditType)
        {
            case AuditType.ProjectIssue or AuditType.ProjectChange:
                if (message.AuditType == AuditType.ProjectChange)
                {
                    _logger.LogInformation("收到项目变更提交事件: {@evt}", message);

                }
                else
                {
                    _logger.LogInformation("收到项目下发提交事件: {@evt}", message);
                }

                // An empty Projects list is logged but not sent on to the actor.
                if (projects.Count > 0)
                {
                    _actor.SaveProjects(new SaveProjectsRequest() { Event = message });
                }
                break;
            default:
                break;
        }

        return Task.CompletedTask;
    }
}
