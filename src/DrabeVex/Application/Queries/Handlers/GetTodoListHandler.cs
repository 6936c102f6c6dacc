using DrabeVex.Models;

namespace DrabeVex.Application.Queries.Handlers;

/// <summary>
/// The current user's open to-dos (to do, or handed back to them and in processing, as the
/// resigned-user check counts them) and one to-do of theirs by id.
/// </summary>
public class GetTodoListHandler : IRequestHandler<GetTodoListQuery, IEnumerable<TodoModel>>,
    IRequestHandler<GetTodoInfoQuery, TodoInfo>
{
    private readonly IDbContext _db;

    public GetTodoListHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<TodoModel>> Handle(GetTodoListQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // The task made for the to-do holds its source; the form's first project tells whether
        // it is secret.
        var rows = await conn.QueryAsync<TodoRow>(@"
            select t.*,
                   (select ti.from_source from task_info ti where ti.todo_id = t.id order by ti.created_on desc limit 1) as from_source,
                   coalesce((ai.data->'projects'->0->>'is_secret')::boolean, false) as is_secret
            from todo_info t
            left join audit_info ai on ai.id = t.audit_id
            where t.user_id = @UserId and t.is_deleted = false and t.status = ANY(@Statuses)
            order by t.created_on desc",
            new { UserId = request.CurrentUserId, Statuses = new[] { (int)TodoStatus.ToDo, (int)TodoStatus.Processing } });

        return rows.Select(t => new TodoModel
        {
            Id = t.Id,
            ProjectTitle = t.Name,
            TargetEndTime = t.TargetEndTime ?? default,
            FromSource = t.FromSource,
            Assigner = t.ResponsiblePersonName,
            // A transferred to-do was raised by its responsible person, with the transfer remark.
            TransferUser = t.FromType.IsTransfer() ? t.ResponsiblePersonName : null,
            TransferRemark = t.FromType.IsTransfer() ? t.Remark : null,
            IsSecret = t.IsSecret
        }).ToList();
    }

    public async Task<TodoInfo> Handle(GetTodoInfoQuery request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        return await conn.Where<TodoInfo>(t => t.Id == request.Id && t.UserId == request.CurrentUserId)
            .FirstOrDefaultAsync();
    }

    private sealed class TodoRow : TodoInfo
    {
        public string FromSource { get; set; }

        public bool IsSecret { get; set; }
    }
}
