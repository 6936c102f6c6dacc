using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Dapper.Smoothie;
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Proto.Persistence;
using ActorEvent = DrabeVex.Domain.ActorEvent;

namespace DrabeVex.Services;

/// <summary>
/// Proto.Actor persistence store backed by the database: each actor's events are kept as rows keyed
/// by actor name and event index, and read back in index range for replay.
/// </summary>
public class PostgresActorProvider : IActorProvider, IEventStore
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly ISender _sender;
    private readonly ILogger<PostgresActorProvider> _logger;

    public PostgresActorProvider(IDbContext db,
        IDateTime time,
        ILogger<PostgresActorProvider> logger,
        ISender sender)
    {
        _logger = logger;
        _db = db;
        _time = time;
        _sender = sender;
    }

    public async Task DeleteEventsAsync(string actorName, long inclusiveToIndex)
    {
        // Both bounds are inclusive, so passing the index of the last snapshot removes that event
        // too.
        await _db.GetConnection().Where<ActorEvent>(e => e.ActorName == actorName && e.EventIndex <= inclusiveToIndex).DeleteAsync();
    }

    /// <summary>
    /// Range is inclusive on both ends; returns -1 when nothing was read, and a failed query is
    /// logged and rethrown to the caller.
    /// </summary>
    public async Task<long> GetEventsAsync(string actorName, long indexStart, long indexEnd, Action<object> callback)
    {
        try
        {
            // Rows come back ordered by EventIndex ascending, so the callback sees the oldest
            // event first and Last() is the highest index in the range.
            var events = await _db.GetConnection().Where<ActorEvent>(e => e.ActorName == actorName)
                .And(e => e.EventIndex >= indexStart && e.EventIndex <= indexEnd).OrderBy(e => e.EventIndex)
                .QueryAsync();
            foreach (var evt in events)
            {
                // Each row is rebuilt from its stored JSON and stored type name, so renaming or
                // moving an event class leaves older rows unresolvable.
                var data = GetTypeData(evt.EventData, evt.EventType);
                callback(data);
            }

            // With events 3..7 in range this returns 7, the largest index, because of the
            // ascending order.
            return events.Any() ? events.Last().EventIndex : -1;
        }
        catch (Exception ex)
        {
            _logger.LogError("恢复数据异常: {@ex}", ex);
            throw;
        }
    }

    private static object GetTypeData(string data, string typeName)
    {
        // A blank type name yields a plain object instead of failing, so such rows still reach the
        // callback.
        if (typeName.IsNullOrWhiteSpace()) return new object();
        // Type.GetType resolves only names it can find; a null type makes JsonConvert return a
        // generic JSON token rather than the event class.
        var type = Type.GetType(typeName);
        return JsonConvert.DeserializeObject(data, type);
    }

    public async Task<long> PersistEventAsync(string actorName, long index, object @event)
    {
        // Timestamp comes from the injected clock so tests can control it.
        var evt = new ActorEvent(actorName, index, @event, _time.Now);
        try
        {
            await _db.GetConnection().InsertAsync(evt);
        }
        catch (Exception ex)
        {
            // Insert failures are logged and rethrown so the caller knows the write did not
            // succeed.
            _logger.LogError("actor 数据持久化异常: {@ex}", ex);
            throw;
        }

        // Post-increment returns the value passed in, so the result equals the index that was
        // written.
        return index++;
    }

    /// <summary>
    /// Records an actor failure both in the log and, through MediatR, as a system error row; any
    /// failure while doing so is swallowed so error reporting never throws back into the actor.
    /// </summary>
    public async Task SaveErrorAsync(string actorId, object message, Exception ex)
    {
        try
        {
            _logger.LogInformation("记录 actor 异常: {actorId}, {@message}, {@ex}", actorId, message, ex);
            await _sender.Send(new LogSystemErrorCommand(actorId, "actor", message, ex));
        }
        catch (Exception e)
        {
        }
    }
}
