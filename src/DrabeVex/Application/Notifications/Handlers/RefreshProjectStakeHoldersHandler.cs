/*
 * Handles ProjectViewerChanged by recomputing the project's viewers in PostgreSQL and then
 * publishing a RefreshProjectIndexEvent for that project's id on the event bus. The update is
 * awaited before the id lookup and the publish, so the viewers are rewritten before any index
 * refresh is requested.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using DrabeVex.Database;
using DrabeVex.Events;
using DrabeVex.Infrastructure;
using MediatR;

namespace DrabeVex.Application.Notifications.Handlers;

// Refresh Project Stake Holders after project viewer changed
public class RefreshProjectStakeHoldersHandler :
    INotificationHandler<ProjectViewerChanged>
{
    readonly IDbContext _db;
    private readonly IEventBus _bus;

    public RefreshProjectStakeHoldersHandler(IDbContext db,IEventBus bus)
    {
        _db = db;
        _bus = bus;
    }

    public async Task Handle(ProjectViewerChanged notification, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // compute_project_viewers gives an array that array_to_tsvector turns into a tsvector. The
        // join through project.id finds the stakeholder row by puid, so an unknown puid updates no
        // rows.
        await conn.ExecuteAsync(@"update project_stakeholders ps 
                                    set viewers = array_to_tsvector(compute_project_viewers(@puid)) 
                                from project p 
                                where ps.id = p.id 
                                and p.puid = @puid", new { puid = notification.Puid });
        
        var projectId = await conn.ExecuteScalarAsync<long>("select id from project where puid=@puid",
            new {puid = notification.Puid});
        // Both the update and the lookup use the same connection, which is disposed when the
        // method ends.
        await _bus.PublishAsync(
            new RefreshProjectIndexEvent
            {
                ProjectId = projectId
            }, cancellationToken);

    }
}
