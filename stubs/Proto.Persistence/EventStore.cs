// Stand-in for the package Proto.Persistence, which isn't served here: just the event store
// contract and the event envelopes that the project's actors (NorvoRix.Actors) use.
namespace Proto.Persistence;

/// <summary>
/// Stores the events of an actor, addressed by the actor's name and the event's index.
/// </summary>
public interface IEventStore
{
    /// <summary>Calls back with each event between the two indexes; returns an index of the events read, -1 when none.</summary>
    Task<long> GetEventsAsync(string actorName, long indexStart, long indexEnd, Action<object> callback);

    Task<long> PersistEventAsync(string actorName, long index, object @event);

    Task DeleteEventsAsync(string actorName, long inclusiveToIndex);
}

/// <summary>
/// An event with its place in the actor's sequence.
/// </summary>
public abstract class Event(object data, long index)
{
    public object Data { get; } = data;

    public long Index { get; } = index;
}

/// <summary>An event that was read back from the store when the actor started.</summary>
public class RecoverEvent(object data, long index) : Event(data, index);

/// <summary>An event that was read back on request, between two indexes.</summary>
public class ReplayEvent(object data, long index) : Event(data, index);

/// <summary>An event that has just been written to the store.</summary>
public class PersistedEvent(object data, long index) : Event(data, index);
