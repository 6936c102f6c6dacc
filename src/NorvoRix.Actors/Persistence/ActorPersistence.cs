/*
 * Tracks an actor's event index and links it to an IEventStore. Each event is persisted with the
 * next index and then applied. Events can also be recovered starting after the current index, or
 * replayed over a range, and all of these paths go through one apply callback.
 */
using Proto.Persistence;

namespace NorvoRix.Persistence;

public sealed class ActorPersistence
{
    private readonly string _actorId;
    private readonly Action<Event>? _applyEvent;
    private readonly IEventStore _eventStore;

    private ActorPersistence(IEventStore eventStore, string actorId, Action<Event>? applyEvent)
    {
        _eventStore = eventStore;
        _actorId = actorId;
        _applyEvent = applyEvent;
    }

    /// <summary>
    /// -1 means no event has been applied yet, so the first persisted or recovered event gets index
    /// 0.
    /// </summary>
    public long Index { get; private set; } = -1;

    private bool UsingEventSourcing => _applyEvent is not null;

    public static ActorPersistence WithEventSourcing(IEventStore eventStore, string actorId, Action<Event> applyEvent)
    {
        if (eventStore is null)
        {
            throw new ArgumentNullException(nameof(eventStore));
        }

        if (applyEvent is null)
        {
            throw new ArgumentNullException(nameof(applyEvent));
        }

        return new ActorPersistence(eventStore, actorId, applyEvent);
    }

    public async Task RecoverStateAsync()
    {
        long fromIndex = Index + 1;
        await _eventStore.GetEventsAsync(_actorId, fromIndex, long.MaxValue, @event =>
        {
            // The index is raised before the event is applied. With Index -1 and two stored
            // events, the callbacks see 0 and then 1, whatever indexes the store held.
            Index++;
            _applyEvent?.Invoke(new RecoverEvent(@event, Index));
        });
    }

    public async Task ReplayEvents(long fromIndex, long toIndex)
    {
        if (!UsingEventSourcing)
        {
            throw new Exception("Events cannot be replayed without using Event Sourcing.");
        }

        // Here the event is applied first and the index raised after, so replaying two events from
        // 5 ends with Index at 7.
        Index = fromIndex;
        await _eventStore.GetEventsAsync(_actorId, fromIndex, toIndex, @event =>
        {
            _applyEvent?.Invoke(new ReplayEvent(@event, Index));
            Index++;
        });
    }

    public Task DeleteEventsAsync(long inclusiveToIndex)
    {
        return _eventStore.DeleteEventsAsync(_actorId, inclusiveToIndex);
    }

    public async Task PersistEventAsync(object @event)
    {
        if (!UsingEventSourcing)
        {
            throw new Exception("Event cannot be persisted without using Event Sourcing.");
        }

        PersistedEvent newEvent = new(@event, Index + 1);
        await _eventStore.PersistEventAsync(_actorId, newEvent.Index, newEvent.Data);
        // Index advances only after the store call returns, so a store that throws leaves Index
        // unchanged and the handler unrun.
        Index++;
        _applyEvent?.Invoke(newEvent);
    }
}
