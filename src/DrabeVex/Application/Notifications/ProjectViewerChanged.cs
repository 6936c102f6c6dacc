/*
 * Signals that a project's viewers changed, identified by its puid.
 */
using MediatR;

namespace DrabeVex.Application.Notifications;

public class ProjectViewerChanged : INotification
{
    public ProjectViewerChanged(string puid)
    {
        Puid = puid;
    }

    public string Puid { get; set; }
}
