using Proto.Router;

namespace NorvoRix.Actors;

/// <summary>
/// A message that picks its copy behind a consistent-hash group by its own key (HashBy), so that
/// messages with the same key are handled one after another by the same actor.
/// </summary>
public interface IActorHash : IHashable
{
}
