/*
 * Holds one persisted actor event. Its key is built from the actor name, the event index and a
 * fresh ObjectId each time Id is read.
 */
using System;
using Dapper.Smoothie;

namespace DrabeVex.Domain;

public partial class ActorEvent
{
    private ActorEvent()
    {
    }

    public DateTime CreatedOn { get; set; }

    public string ActorName { get; }

    public long EventIndex { get; }

    public string EventData { get; }

    public string EventType { get; }

    [ExplicitKey]
    public string Id => $"{ActorName}-{EventIndex}-{ObjectId.NewId()}";
}
