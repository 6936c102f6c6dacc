/*
 * Asks for a project's search index refresh; HashBy returns the id as text, e.g. 42 gives "42".
 */
using NorvoRix.Actors;
using MediatR;

namespace DrabeVex.Application.Notifications;

public class RefreshProjectIndexNotify : INotification, IActorHash
{
    public long ProjectId { get; set; }

    public string HashBy()
    {
        return ProjectId.ToString();
    }
}
