/*
 * Carries a removed project's id, puid and acting user. Each constructor sets only a subset, so Id
 * stays 0 or Puid stays null when omitted, and handlers skip steps on those values.
 */
using MediatR;

namespace DrabeVex.Application.Notifications;

public class ProjectRemovedNotify : INotification
{
    public ProjectRemovedNotify(long id, string userId)
    {
        Id = id;
        UserId = userId;
    }

    public ProjectRemovedNotify(string puid, string userId)
    {
        Puid = puid;
        UserId = userId;
    }
    
    public ProjectRemovedNotify(long id,string puid, string userId)
    {
        Id = id;
        Puid = puid;
        UserId = userId;
    }

    public long Id { get; set; }
    public string Puid { get; set; }
    public string UserId { get; set; }
}
