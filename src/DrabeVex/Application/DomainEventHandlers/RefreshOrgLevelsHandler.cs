/*
 * On an IdmRefreshEvent of type Org, refreshes the mvw_organization_levels materialized view
 * concurrently, with a command timeout of 30*60 = 1800 seconds. If the event asks for it, it then
 * publishes RefreshOrgFullPathEvent on the event bus. Other refresh types are ignored.
 */
using Dapper;
using DrabeVex;
using DrabeVex.Database;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听递归组织单元的刷新
/// </summary>
public class RefreshOrgLevelsHandler: IEventConsumer<IdmRefreshEvent>
{
    private readonly IDbContext _db;
    private readonly IEventBus _bus;
    public RefreshOrgLevelsHandler(IDbContext db,IEventBus bus)
    {
        _db = db;   
        _bus = bus;
    }
    public async Task ConsumeAsync(IdmRefreshEvent message, CancellationToken cancellationToken = default)
    {
        if (message.RefreshType==IdmRefreshType.Org)
        {
            await _db.GetConnection("Default").ExecuteAsync(@"REFRESH MATERIALIZED VIEW CONCURRENTLY mvw_organization_levels",null,
                commandTimeout:30*60);

            // This is published only after the awaited view refresh has finished.
            if (message.ShouldRefreshOrgFullPath)
            {
                await _bus.PublishAsync(new RefreshOrgFullPathEvent(), cancellationToken);
            }
        }
    }
}
