using DrabeVex.Application.Queries;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// Writes a to-do row for a user. Callers that give no id get a new code (as the reject handler
/// takes one itself), callers that give no name or title get them from the workflow title: the
/// title is the text the OA, WeWork and FeiShu pushes show, and its "请处理" prefix is what the
/// resigned-user check reads as a to-do to handle rather than an approval.
/// </summary>
public class CreateTodoInfoCommandHandler : IRequestHandler<CreateTodoInfoCommand, TodoInfo?>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly ISender _sender;

    public CreateTodoInfoCommandHandler(IDbContext db, IDateTime time, ISender sender)
    {
        _db = db;
        _time = time;
        _sender = sender;
    }

    public async Task<TodoInfo?> Handle(CreateTodoInfoCommand request, CancellationToken cancellationToken)
    {
        var now = _time.Now;
        var name = request.Name.IsNullOrWhiteSpace() ? request.WorkflowTitle : request.Name;
        var todo = new TodoInfo
        {
            Id = request.Id.IsNullOrWhiteSpace() ? await _sender.Send(new GetNewCodeQuery(), cancellationToken) : request.Id,
            DataKey = request.DataKey,
            Name = name,
            Type = request.Type,
            UserId = request.UserId,
            UserName = request.UserName,
            Url = request.Url,
            Title = request.Title.IsNullOrWhiteSpace() ? GetTitle(request, name) : request.Title,
            Status = request.Status,
            CreatedOn = now,
            ModifiedOn = now,
            TargetEndTime = request.TargetEndTime,
            ResponsiblePersonId = request.ResponsiblePersonId,
            ResponsiblePersonName = request.ResponsiblePersonName,
            AuditId = request.AuditId,
            AuditTitle = request.WorkflowTitle,
            Remark = request.Remark,
            FromType = request.FromType,
        };
        // The kind (to-do or to-read) is kept apart from the status, which becomes NoNeed once
        // the to-do is eliminated.
        todo.TodoType = todo.GetTodoType();

        using var conn = _db.GetConnection();
        await conn.InsertAsync(todo);
        return todo;
    }

    /// <summary>
    /// Done to-dos are notices to read; a to-do made while the workflow is in review asks for an
    /// approval; every other one asks its user to handle the workflow.
    /// </summary>
    private static string GetTitle(CreateTodoInfoCommand request, string name)
    {
        var type = request.Type.GetDescription();
        if (request.Status == TodoStatus.Done) return $"请查阅{type}『{name}』";
        if (request.AuditStatus == AuditStatus.Reviewing) return $"请审批{type}『{name}』";
        return $"请处理{type}『{name}』";
    }
}
