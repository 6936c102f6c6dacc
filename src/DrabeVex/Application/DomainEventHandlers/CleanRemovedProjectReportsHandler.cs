/*
 * When a RemoveProjectIndexEvent arrives, this deletes the closed_project_report row whose id
 * equals the event's ProjectId, using Dapper on the "Default" connection. If no such row exists,
 * nothing is deleted.
 */
using Dapper;
using DrabeVex;
using DrabeVex.Database;
using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.DomainEventHandlers;

public class CleanRemovedProjectReportsHandler :
    IEventConsumer<RemoveProjectIndexEvent>
{
    private readonly IDbContext _db;

    public CleanRemovedProjectReportsHandler(IDbContext db)
    {
        _db = db;
    }
    public async Task ConsumeAsync(RemoveProjectIndexEvent message, CancellationToken cancellationToken = default)
    {
        await _db.GetConnection("Default").ExecuteAsync("delete from closed_project_report where id = @Id",
            new { Id = message.ProjectId });
    }
}
