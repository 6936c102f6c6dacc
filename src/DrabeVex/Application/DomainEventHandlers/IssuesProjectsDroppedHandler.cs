/*
 * Reacts to a DropProjectsEvent by deleting each listed project and announcing each deletion. An
 * event is ignored if its AuditType is neither ProjectIssue nor ProjectChange, or if its
 * ProjectPuids list is null. Puids are looked up one at a time, and unknown puids are skipped. A
 * ProjectRemovedNotify is published through MediatR's IPublisher only when DeleteProjectAsync
 * reports success.
 */
using EasyNetQ.AutoSubscribe;
using DrabeVex;
using DrabeVex.Application.Notifications;
using DrabeVex.Data;
using DrabeVex.Events;
using DrabeVex.Repositories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听项目废弃事件, 将查询到的项目批量删除
/// </summary>
public class IssuesProjectsDroppedHandler : IEventConsumer<DropProjectsEvent>
{
    readonly IProjectRepository _repository;
    private readonly IPublisher _publisher;
    private readonly ILogger<IssuesProjectsDroppedHandler> _logger;

    public IssuesProjectsDroppedHandler(
        IProjectRepository repository,
        ILogger<IssuesProjectsDroppedHandler> logger,
        IPublisher publisher
    )
    {
        _repository = repository;
        _logger = logger;
        _publisher = publisher;
    }
    public async Task ConsumeAsync(DropProjectsEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目废弃事件: {@message}", message);

        if (message.AuditType != AuditType.ProjectIssue && message.AuditType != AuditType.ProjectChange)
        {
            return;
        }

        if (message.ProjectPuids is null)
        {
            return;
        }

        foreach (var projectPuid in message.ProjectPuids)
        {
            var project = await _repository.GetProjectByPuidAsync(projectPuid);
            if (project is not null)
            {
                // The third argument is passed as true. The notify follows only a true result, so
                // a delete that returns false publishes nothing.
                if (await _repository.DeleteProjectAsync(project.Id, message.UserId, true))
                {
                    await _publisher.Publish(new ProjectRemovedNotify(project.Id, message.UserId), cancellationToken);
                }
            }
        }
    }
}
