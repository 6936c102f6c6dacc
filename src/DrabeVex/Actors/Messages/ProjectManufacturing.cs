/*
 * Wraps the save and issue events for projects as messages that hash by the event's AuditId, so
 * both requests for one audit share a key.
 */
using NorvoRix.Actors;
using DrabeVex.Domain;
using DrabeVex.Events;
using Proto.Router;

namespace DrabeVex.Actors.Messages;

public class SaveProjectsRequest : IActorHash
{
    public SaveProjectsEvent Event { get; set; } = default!;
    public string HashBy()
    {
        return Event.AuditId;
    }
}

public class IssueProjectsRequest : IActorHash
{
    public IssueProjectsEvent Event { get; set; } = default!;
    public string HashBy()
    {
        return Event.AuditId;
    }
}
