/*
 * For each puid in a RefreshProjectStakeHoldersEvent, looks up the project and, if it exists,
 * publishes a RefreshProjectIndexNotify with its id through the actor service. Unknown puids are
 * skipped. No project data is changed here; the only effect is the index refresh request.
 */
using DrabeVex.Actors;
using EasyNetQ.AutoSubscribe;
using Microsoft.Extensions.Logging;
using DrabeVex.Events;
using DrabeVex.Repositories;
using DrabeVex.Application.Notifications;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听刷新关系人事件
/// </summary>
public class RefreshProjectStakeHoldersHandler : IEventConsumer<RefreshProjectStakeHoldersEvent>
{
    private readonly IProjectRepository _repo;
    private readonly IActorService _actorService;

    public RefreshProjectStakeHoldersHandler(
        IProjectRepository repo,
        IActorService actorService)
    {
        _repo = repo;
        _actorService = actorService;
    }

    public async Task ConsumeAsync(RefreshProjectStakeHoldersEvent message, CancellationToken cancellationToken = default)
    {
        // Lookups are awaited one puid at a time.
        foreach (var puid in message.ProjectPuids)
        {
            var project = await _repo.GetProjectByPuidAsync(puid);
            if (project != null)
            {
                _actorService.Publish(new RefreshProjectIndexNotify() { ProjectId = project.Id });
            }
        }
    }
}
