/*
 * Keeps actor events in a process-local concurrent dictionary keyed by ActorEvent.Id, so they last
 * only as long as the process. Each read filters and sorts the whole dictionary, rebuilds every
 * event from its JSON and type name, and passes it to the caller's callback. Write and error
 * failures are only logged.
 */
using Microsoft.Extensions.Logging;
using Proto.Persistence;
using System.Collections.Concurrent;
using System.Text.Json;

namespace NorvoRix.Actors;

internal class MemoryActorProvider(ILogger<MemoryActorProvider> logger) : IActorProvider
{
    private readonly ILogger<MemoryActorProvider> _logger = logger;
    private readonly IDictionary<string, ActorEvent> _actorDict = new ConcurrentDictionary<string, ActorEvent>();



    public async Task DeleteEventsAsync(string actorName, long inclusiveToIndex)
    {
        // Values comes from a ConcurrentDictionary, so removing entries inside this loop does not
        // throw.
        foreach (var evt in _actorDict.Values.Where(a => a.ActorName == actorName && a.EventIndex <= inclusiveToIndex))
        {
            _actorDict.Remove(evt.Id);
        }
        await Task.CompletedTask;
    }

    public async Task<long> GetEventsAsync(string actorName, long indexStart, long indexEnd, Action<object> callback)
    {
        // Returns events oldest first, so Last() is the highest index in range, or -1 when nothing
        // matches.
        var q = _actorDict.Values.Where(e => e.ActorName == actorName && e.EventIndex >= indexStart && e.EventIndex <= indexEnd).OrderBy(e => e.EventIndex);
        foreach (var evt in q)
        {
            var data = GetTypeData(evt.EventData, evt.EventType);
            callback(data);
        }
        return await Task.FromResult(q.Any() ? q.Last().EventIndex : -1);
    }
    static object GetTypeData(string data, string typeName)
    {
        if (string.IsNullOrWhiteSpace(typeName))
        {
            return new object();
        }
        // Type.GetType needs the assembly-qualified name that ActorEvent stored in order to find
        // the type.
        return JsonSerializer.Deserialize(data, Type.GetType(typeName)!)!;
    }

    public async Task<long> PersistEventAsync(string actorName, long index, object @event)
    {
        var evt = new ActorEvent(actorName, index, @event, DateTime.Now);
        try
        {
            // Writing the same actor and index again replaces the earlier event instead of adding
            // a second one.
            if (_actorDict.ContainsKey(evt.Id))
            {
                _actorDict[evt.Id] = evt;
            }
            else
            {
                _actorDict.Add(evt.Id, evt);
            }
        }
        catch (Exception ex)
        {
            _logger.LogInformation("actor 数据持久化异常: {@ex}",ex);
        }
        // The post-increment yields the value before it is raised, so the index that was passed in
        // is returned.
        return await Task.FromResult(index++);
    }

    public async Task SaveErrorAsync(string actorId, object message, Exception ex)
    {
        try
        {
            _logger.LogWarning("记录 actor 异常: {actorId}, {@message}, {@ex}", actorId, message, ex);
            await Task.CompletedTask;
        }
        catch
        {
        }
    }
}
