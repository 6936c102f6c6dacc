/*
 * Carries the user, project id, audit type and audit id for a project-received request; the
 * constructor takes the user id first, before the project id.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class NotifyProjectReceivedCommand : IRequest
{
    public string Puid { get; set; }
    public string UserId { get; set; }
    public AuditType AuditType { get; set; }
    public string AuditId { get; set; }

    public NotifyProjectReceivedCommand(string userId, string puid, AuditType type, string auditId)
    {
        Puid = puid;
        AuditType = type;
        UserId = userId;
        AuditId = auditId;
    }

}
