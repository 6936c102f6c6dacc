/*
 * Carries either a reply value or an exception back from an actor.
 */
namespace NorvoRix.Actors;

public class ActorResult
{
    public object? Result { get; set; }
    public Exception? Exception { get; set; }
}
