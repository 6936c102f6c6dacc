namespace DrabeVex.Application.Commands;

/// <summary>
/// A new task has become a user's latest one in its workflow: their earlier tasks of that workflow
/// are no longer the latest (task lists show only the latest task a workflow).
/// </summary>
public record SyncTaskStatusCommand(TaskInfo Task) : IRequest;

public class SyncTaskStatusCommandHandler(IDbContext db) : IRequestHandler<SyncTaskStatusCommand>
{
    public async Task Handle(SyncTaskStatusCommand request, CancellationToken cancellationToken)
    {
        using var conn = db.GetConnection();
        await conn.ExecuteAsync(
            "update task_info set is_latest = false where audit_id = @AuditId and created_by = @CreatedBy and id <> @Id and is_latest = true",
            new { request.Task.AuditId, request.Task.CreatedBy, request.Task.Id });
    }
}
