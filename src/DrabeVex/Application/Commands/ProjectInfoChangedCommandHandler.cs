/*
 * One handler for all three refresh requests, each ending in a single
 * RefreshProjectIndexByPuidEvent. Ids from the single-id and array requests are published as
 * given. The puid request is first filtered against the project table, so only puids that exist
 * are sent.
 */
using Dapper;

using DrabeVex.Database;
using DrabeVex.Events;

namespace DrabeVex.Application.Commands;

/// <summary>
/// 项目发变化刷新项目索引表
/// </summary>
public class ProjectInfoChangedCommandHandler : IRequestHandler<ProjectInfoChangedCommand>, IRequestHandler<RefreshProjectIndexCommand>, IRequestHandler<RefreshProjectIndexByPuidCommand>
{
    private readonly IEventBus _bus;
    private readonly IDbContext _db;

    public ProjectInfoChangedCommandHandler(IEventBus bus, IDbContext db)
    {
        _bus = bus;
        _db = db;
    }

    public async Task Handle(ProjectInfoChangedCommand request, CancellationToken cancellationToken)
    {
        await PublishAsync(request.ProjectId);
    }

    public async Task Handle(RefreshProjectIndexCommand request, CancellationToken cancellationToken)
    {
        await PublishAsync(request.ProjectId);
    }

    public async Task Handle(RefreshProjectIndexByPuidCommand request, CancellationToken cancellationToken)
    {
        // Returns before querying when no puids are given.
        if (request.ProjectPuid == null || request.ProjectPuid.Length == 0)
        {
            return;
        }

        // ANY(@Ids) matches the whole array in one query; for ["a","x"] where only "a" exists,
        // only ["a"] is published, and with no match nothing is.
        var puids = await _db.GetConnection().QueryAsync<string>("select puid from project where puid =ANY(@Ids)", new { Ids = request.ProjectPuid });

        if (puids.Any())
        {
           await PublishAsync(puids.ToArray());
        }
    }

    /// <summary>
    /// Shared end point of all handlers; null or empty input is ignored, so no event with empty
    /// Puids is published.
    /// </summary>
    private async Task PublishAsync(params string[] projectIds)
    {
        if (projectIds == null || projectIds.Length == 0)
        {
            return;
        }

        // The RefreshProjectIndexCommand callers pass project puids, which the event carries.
        await _bus.PublishAsync(new RefreshProjectIndexByPuidEvent
                                {
                                    Puids = projectIds
                                });


    }
}
