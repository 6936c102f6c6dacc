/*
 * Handles a workflow abandonment event by publishing a DropProjectsEvent on the event bus. Only
 * project-issue and project-change audits are handled. The event lists the project puids the
 * workflow added, the audit type and id, and the user taken from the notification. The event is
 * logged before it is published.
 */
using DrabeVex.Data;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using Microsoft.Extensions.Logging;
using MediatR;

namespace DrabeVex.Application.Commands;


public class NotifyProjectDropOnAbandonHandler : INotificationHandler<WorkflowAbandonedEvent>
{
    private readonly IEventBus _bus;
    private readonly ILogger<NotifyProjectDropOnAbandonHandler> _logger;

    public NotifyProjectDropOnAbandonHandler(IEventBus bus, ILogger<NotifyProjectDropOnAbandonHandler> logger)
    {
        _bus = bus;
        _logger = logger;
    }

    private async Task NotifyProjectDropAsync(AuditInfo workflow, string userId)
    {
        // Any other audit type returns without logging or publishing.
        if (workflow.AuditType != AuditType.ProjectIssue && workflow.AuditType != AuditType.ProjectChange)
        {
            return;
        }
        var evt = new DropProjectsEvent()
        {
            ProjectPuids = workflow.GetAddedProjectPuids(),
            AuditType = workflow.AuditType,
            UserId = userId,
            AuditId = workflow.Id
        };

        // The @ prefix tells the structured logger to record the event's properties rather than
        // its ToString text.
        _logger.LogInformation("发布项目{type}废弃通知: {@event}", workflow.AuditType.GetDescription(), evt);

        await _bus.PublishAsync(evt);
    }

    public async Task Handle(WorkflowAbandonedEvent notification, CancellationToken cancellationToken)
    {
        await NotifyProjectDropAsync(notification.Workflow, notification.UserId);
    }
}
