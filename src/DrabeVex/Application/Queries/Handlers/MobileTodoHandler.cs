using NorvoRix.Actors;
using DrabeVex.Application.Commands;

namespace DrabeVex.Application.Queries.Handlers;

/// <summary>
/// The mobile to-do lists. A to-do's kind (todo_type: to-do or to-read) stays as it was made;
/// eliminating it (handled, read, cancelled) marks it deleted with the status NoNeed. So 待办 are
/// the live to-dos, 已办 the eliminated ones, 待阅 the live to-reads, which are the unread ones.
/// </summary>
public class MobileTodoHandler : IRequestHandler<GetMobileTodoListQuery, IEnumerable<TodoInfo>>,
    IRequestHandler<GetMobileTodoListCountQuery, int>,
    IRequestHandler<GetMobileUnReadTodoCountQuery, int>,
    IRequestHandler<ReadAllMobileUnReadTodosCommand>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly INorvoRixActorService _actor;

    public MobileTodoHandler(IDbContext db, IDateTime time, INorvoRixActorService actor)
    {
        _db = db;
        _time = time;
        _actor = actor;
    }

    public async Task<IEnumerable<TodoInfo>> Handle(GetMobileTodoListQuery request, CancellationToken cancellationToken)
    {
        return await Search(request.CurrentUserId, request.Type).OrderByDescing(t => t.CreatedOn).Paged(request).QueryAsync();
    }

    public async Task<int> Handle(GetMobileTodoListCountQuery request, CancellationToken cancellationToken)
    {
        return await Search(request.CurrentUserId, request.Type).CountAsync();
    }

    public async Task<int> Handle(GetMobileUnReadTodoCountQuery request, CancellationToken cancellationToken)
    {
        return await Search(request.CurrentUserId, TodoFilterType.ReadTodo).CountAsync();
    }

    /// <summary>
    /// Reads the given unread to-reads (all of them when no ids are given) as opening one's link
    /// does: the to-do is retired and its OA message removed.
    /// </summary>
    public async Task Handle(ReadAllMobileUnReadTodosCommand request, CancellationToken cancellationToken)
    {
        var unread = Search(request.CurrentUserId, TodoFilterType.ReadTodo);
        if (request.Ids is { Length: > 0 })
        {
            unread = unread.And("id = ANY(@Ids)", new { request.Ids });
        }

        using var conn = _db.GetConnection();
        foreach (var todo in await unread.QueryAsync())
        {
            todo.Status = TodoStatus.NoNeed;
            todo.IsDeleted = true;
            todo.ModifiedOn = _time.Now;
            await conn.UpdateAsync(todo);
            _actor.Send(new EliminateOATaskCommand(todo.UserId, todo.Id));
        }
    }

    private DbSet<TodoInfo> Search(string userId, TodoFilterType type)
    {
        var todos = _db.GetConnection().DbSet<TodoInfo>().Where(t => t.UserId == userId);
        return type switch
        {
            TodoFilterType.DoneTodo => todos.And(t => t.TodoType == TodoType.Todo && t.IsDeleted == true),
            TodoFilterType.ReadTodo => todos.And(t => t.TodoType == TodoType.ToRead && t.IsDeleted == false),
            _ => todos.And(t => t.TodoType == TodoType.Todo && t.IsDeleted == false),
        };
    }
}
