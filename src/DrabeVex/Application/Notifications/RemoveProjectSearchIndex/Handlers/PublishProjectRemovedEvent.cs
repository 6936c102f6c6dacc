/*
 * On ProjectRemovedNotify, publishes a ProjectRemovedEvent with the puid and user id to the event
 * bus.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Events;
using DrabeVex.Infrastructure;
using MediatR;

namespace DrabeVex.Application.Notifications.RemoveProjectSearchIndex.Handlers;

public class PublishProjectRemovedEvent :
    INotificationHandler<ProjectRemovedNotify>
{
    readonly IEventBus _bus;

    public PublishProjectRemovedEvent(IEventBus bus)
    {
        _bus = bus;
    }

    public Task Handle(ProjectRemovedNotify notification,
        CancellationToken cancellationToken)
    {
        // Notifications built from an id alone have no puid, so nothing is published for them and
        // a completed task is returned.
        if (notification.Puid.IsNullOrEmpty()) return Task.CompletedTask;
        return _bus.PublishAsync(new ProjectRemovedEvent
        {
            Puid = notification.Puid,
            UserId = notification.UserId
        }, cancellationToken);
    }
}
