using Dapper;
using DrabeVex.Database;
using DrabeVex.Events;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Resets the audit and its tasks to no status, then announces receipt unless the audit is a ProcessSchedule
/// audit.
/// </summary>
public class NotifyProjectReceivedHandler : IRequestHandler<NotifyProjectReceivedCommand>
{
    private readonly ISender _sender;
    private readonly IDbContext _db;

    public NotifyProjectReceivedHandler(IDbContext db, ISender sender)
    {
        _db = db;
        _sender = sender;
    }

    public async Task Handle(NotifyProjectReceivedCommand request, CancellationToken cancellationToken)
    {
        var conn = _db.GetConnection();
        try
        {
            // 状态还原为无
            await conn.ExecuteAsync("update audit_info set status=@Status where id=@Id",
                                    new { Status = AuditStatus.UnSubmitted, Id = request.AuditId });
            await conn.ExecuteAsync("update task_info set audit_status=@Status where audit_id=@AuditId",
                                    new { Status = AuditStatus.UnSubmitted, AuditId = request.AuditId });
            // ProcessSchedule audits stop here after the reset; no receipt event is sent for them.
            if (request.AuditType == AuditType.ProcessSchedule)
            {
                return;
            }

            var evt = new ProjectReceiptReceivedEvent
                      {
                          UserId = request.UserId,
                          ProjectPuid = request.Puid
                      };

            await _sender.Send(new SendEventNotifyCommand(evt), cancellationToken);
        }
        finally
        {
            // The connection is disposed even when an update or the send throws.
            conn?.Dispose();
        }
    }
}
