/*
 * On ProjectRemovedNotify with a positive id, asks the actor service to refresh the project's
 * light with true.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Actors;
using DrabeVex.Events;
using DrabeVex.Infrastructure;
using MediatR;

namespace DrabeVex.Application.Notifications.RemoveProjectSearchIndex.Handlers;

// 刷新项目是否显示状态
public class RefreshProjectShowStatus(IActorService bus) :
    INotificationHandler<ProjectRemovedNotify>
{
    private readonly IActorService _actorService = bus;

    public Task Handle(ProjectRemovedNotify notification,
        CancellationToken cancellationToken)
    {
        // A notification built from a puid alone leaves Id at 0 and is ignored.
        if (notification.Id <= 0) return Task.CompletedTask;
        // The handler returns a completed task right after this call.
        _actorService.RefreshProjectLight(notification.Id, true);
        return Task.CompletedTask;
    }
}
