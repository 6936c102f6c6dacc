/*
 * Event store for actors that also takes a record of handler failures.
 */
using Proto.Persistence;

namespace NorvoRix.Actors;

public interface IActorProvider : IEventStore
{
    Task SaveErrorAsync(string actorId, object message, Exception ex);
}
