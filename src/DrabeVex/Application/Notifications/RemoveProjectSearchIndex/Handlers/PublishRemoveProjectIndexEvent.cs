/*
 * On ProjectRemovedNotify, publishes a RemoveProjectIndexEvent keyed by the project id.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Events;
using DrabeVex.Infrastructure;
using MediatR;

namespace DrabeVex.Application.Notifications.RemoveProjectSearchIndex.Handlers;

public class PublishRemoveProjectIndexEvent :
    INotificationHandler<ProjectRemovedNotify>
{
    readonly IEventBus _bus;

    public PublishRemoveProjectIndexEvent(IEventBus bus)
    {
        _bus = bus;
    }

    public Task Handle(ProjectRemovedNotify notification,
        CancellationToken cancellationToken)
    {
        // No guard here, so a notification built from a puid alone publishes ProjectId 0.
        return _bus.PublishAsync(new RemoveProjectIndexEvent { ProjectId = notification.Id }, cancellationToken);
    }
}
