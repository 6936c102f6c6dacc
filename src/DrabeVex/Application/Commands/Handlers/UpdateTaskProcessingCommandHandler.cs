namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Marks the user's latest task of the workflow as in processing while their action (approve,
/// reject, transfer, recall, abandon) is under way; UpdateTaskInfoCommand ends it.
/// </summary>
public class UpdateTaskProcessingCommandHandler : IRequestHandler<UpdateTaskProcessingCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;

    public UpdateTaskProcessingCommandHandler(IDbContext db, IDateTime time)
    {
        _db = db;
        _time = time;
    }

    public async Task Handle(UpdateTaskProcessingCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        await conn.ExecuteAsync(
            "update task_info set is_processing = true, modified_on = @Now, modified_by = @UserId where audit_id = @AuditId and created_by = @UserId and is_latest = true and is_deleted = false",
            new { Now = _time.Now, request.UserId, request.AuditId });
    }
}
