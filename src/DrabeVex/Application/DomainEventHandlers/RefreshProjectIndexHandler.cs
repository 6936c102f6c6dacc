/*
 * Rebuilds project index entries from two kinds of events. An event carrying a single project id
 * goes straight to WriteProjectIndexCommand. An event carrying puids first has them resolved to
 * ids in the "Default" database.
 */
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class RefreshProjectIndexHandler:
    IEventConsumer<RefreshProjectIndexEvent>,
    IEventConsumer<RefreshProjectIndexByPuidEvent>
{
    private readonly IDbContext _db;
    private readonly ISender _sender;
    public RefreshProjectIndexHandler(ISender sender,IDbContext db)
    {
        _sender = sender;
        _db= db;
    }

    public async Task ConsumeAsync(RefreshProjectIndexEvent message, CancellationToken cancellationToken = default)
    {
        await _sender.Send(new WriteProjectIndexCommand() { Id = message.ProjectId }, cancellationToken);
    }

    public async Task ConsumeAsync(RefreshProjectIndexByPuidEvent message, CancellationToken cancellationToken = default)
    {
        // The whole message is the Dapper parameter object, so its Puids property binds to @Puids
        // for the ANY match. Puids with no matching project yield no id.
        var ids=await _db.GetConnection("Default").QueryAsync<long>("select id from project where puid=ANY(@Puids)",message);
        // Index writes for the resolved ids run one after another, each awaited before the next.
        foreach (var id in ids)
        {
            await _sender.Send(new WriteProjectIndexCommand() { Id = id }, cancellationToken);
        }
    }
}
