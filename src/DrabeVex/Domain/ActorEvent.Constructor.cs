using System;
using Newtonsoft.Json;

namespace DrabeVex.Domain;

public partial class ActorEvent
{
    /// <summary>
    /// Stored form of one persisted actor event: the event as JSON (Newtonsoft, default settings,
    /// as PostgresActorProvider reads it back) and its assembly-qualified type name, which
    /// Type.GetType needs to rebuild it. A null event is stored without a type name, which the
    /// reader turns into a plain object.
    /// </summary>
    public ActorEvent(string actorName, long eventIndex, object eventData, DateTime createdOn)
    {
        ActorName = actorName;
        EventIndex = eventIndex;
        EventData = JsonConvert.SerializeObject(eventData);
        EventType = eventData?.GetType().AssemblyQualifiedName;
        CreatedOn = createdOn;
    }
}
