namespace DrabeVex.Application.Commands;

/// <summary>
/// Identifies the user, the to-do and the audit for an OA to-do notification.
/// </summary>
public class SendOANotificationCommand : IRequest
{
    public SendOANotificationCommand(string userId, string todoId, string auditId)
    {
        UserId = userId;
        TodoId = todoId;
        AuditId = auditId;
    }

    public string UserId { get; set; }

    public string TodoId { get; set; }

    public string AuditId { get; set; }
}
