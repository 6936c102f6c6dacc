/*
 * Stores one actor event as JSON plus its runtime type name, keyed by actor name and event index.
 */
using System.Text.Json;

namespace NorvoRix.Actors;

record ActorEvent
{
    public ActorEvent(string actorName, long eventIndex, object eventData, DateTime createdOn)
    {
        ActorName = actorName;
        EventIndex = eventIndex;
        EventData = JsonSerializer.Serialize(eventData);
        // The assembly-qualified name lets a reader load this exact type again to deserialize the
        // JSON.
        EventType = eventData.GetType().AssemblyQualifiedName!;
        CreatedOn = createdOn;
    }
    ActorEvent()
    {

    }
    public DateTime CreatedOn { get; set; }
    public string ActorName { get; }
    public long EventIndex { get; }
    public string EventData { get; }
    public string EventType { get; }
    /// <summary>
    /// For actor "a" at index 3 this gives "a-event-3".
    /// </summary>
    public string Id => $"{ActorName}-event-{EventIndex}";
}
