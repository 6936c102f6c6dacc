using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Sets the status of a user's task in a workflow after an action on it: the task of the given
/// to-do, or else the user's latest task of the workflow (CreateTaskInfoCommand makes each new
/// task the latest) or the waiting one that connecting a receipt took off the latest. The task
/// is no longer in processing, takes the workflow's title and status when the workflow comes
/// with the command, leaves the task lists on a recall (a reject, recall
/// or cancel takes the workflow back), is deleted or restored as asked, and its to-do is
/// eliminated when asked.
/// </summary>
public class UpdateTaskInfoCommandHandler : IRequestHandler<UpdateTaskInfoCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly IActorService _actor;

    public UpdateTaskInfoCommandHandler(IDbContext db, IDateTime time, IActorService actor)
    {
        _db = db;
        _time = time;
        _actor = actor;
    }

    public async Task Handle(UpdateTaskInfoCommand request, CancellationToken cancellationToken)
    {
        var workflow = request.Workflow;
        var sets = new List<string> { "status = @Status", "is_processing = false", "modified_on = @Now", "modified_by = @UserId" };
        if (workflow != null)
        {
            // Reply-to-chat tasks keep their own names.
            sets.Add("name = case when audit_type = @FlowChat then name else @Title end");
            sets.Add("audit_status = @AuditStatus");
        }
        if (request.IsDeleted.HasValue)
        {
            sets.Add("is_deleted = @IsDeleted");
        }
        if (request.IsRecall)
        {
            sets.Add("is_latest = false");
        }

        var where = request.TodoId.IsNullOrWhiteSpace()
            ? "audit_id = @AuditId and created_by = @UserId and (is_latest = true or status = 0) and is_deleted = false"
            : "audit_id = @AuditId and created_by = @UserId and todo_id = @TodoId";

        using var conn = _db.GetConnection();
        var todoIds = await conn.QueryAsync<string>(
            $"update task_info set {string.Join(", ", sets)} where {where} returning todo_id",
            new
            {
                request.Status,
                Now = _time.Now,
                request.UserId,
                FlowChat = AuditType.FlowChat,
                workflow?.Title,
                AuditStatus = workflow?.Status,
                request.IsDeleted,
                AuditId = request.HashBy(),
                request.TodoId
            });

        if (!request.ShouldEliminateTodo)
        {
            return;
        }

        var ids = todoIds.Append(request.TodoId).Where(id => id.IsNotNullAndWhiteSpace()).Distinct().ToArray();
        var todos = await conn.QueryAsync<string>("select id from todo_info where id = ANY(@Ids) and is_deleted = false",
            new { Ids = ids });
        foreach (var todoId in todos)
        {
            _actor.Send(new EliminateOATaskCommand(request.UserId, todoId));
        }
    }
}
