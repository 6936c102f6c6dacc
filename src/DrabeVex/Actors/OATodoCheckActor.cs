/*
 * Checks pending OA to-dos and resends the ones that need it. A CheckTodoMessage is passed from
 * OnApply through ProcessMessage to CheckAndResendTodos, which loads the undelivered, undeleted
 * to-dos due before a cut-off date, for one user or for all users. Each loaded to-do then goes to
 * CheckReceiveTodo. That method either sends a CreateOATaskCommand or sends a
 * CheckUserResignedCommand, depending on whether a delivered receive-type to-do already exists.
 */
using NorvoRix.Actors;
using Proto;
using DrabeVex.Application.Commands;
using DrabeVex.Domain;
using NodaTime;

namespace DrabeVex.Actors;

// ReSharper disable once InconsistentNaming
/// <summary>
/// OA 待办检查
/// </summary>
public class OATodoCheckActor : PersistActor
{
    private readonly IDbContext _db;
    private readonly ILogger<OATodoCheckActor> _logger;
    private readonly ISender _sender;
    private readonly Application.Interfaces.IDateTime _time;

    public OATodoCheckActor(ILogger<OATodoCheckActor> logger, ISender sender, IDbContext db, IActorProvider provider, Application.Interfaces.IDateTime time)
        : base(provider, logger)
    {
        _logger = logger;
        _sender = sender;
        _db = db;
        _time = time;
    }

    public async Task ProcessMessage(object message)
    {
        // Only CheckTodoMessage is handled; any other message passes through with no work done.
        if (message is CheckTodoMessage checkTodoMessage) await CheckAndResendTodos(checkTodoMessage);
    }

    /// <summary>
    /// 查询并重发符合条件的 OA 待办
    /// </summary>
    public async Task CheckAndResendTodos(CheckTodoMessage request)
    {
        // Refresh is called with the sender before Days is read, so the cut-off below uses the
        // refreshed value.
        TodoTimeChecker.Refresh(_sender);
        _logger.LogInformation("开始检测 {day} 天待办", TodoTimeChecker.Days);
        // The cut-off is the calendar date of now plus Days: with Days = 3 at any time on the 5th,
        // it is the 8th, and the queries keep only to-dos whose target end date is strictly before
        // the 8th.
        var targetDate = LocalDate.FromDateTime(_time.Now.AddDays(TodoTimeChecker.Days));
        var today = LocalDate.FromDateTime(_time.Now);
        IEnumerable<TodoInfo> data;
        using var connection = _db.GetConnection();

        // A null or blank user id checks every user's to-dos; otherwise the same conditions are
        // limited to that user.
        if (request.UserId.IsNullOrWhiteSpace())
        {
            data = await connection.Where<TodoInfo>(todo =>
                    todo.Status == TodoStatus.ToDo
                    && todo.IsDeleted == false
                    && todo.HasDelivered == false
                    && todo.TargetEndTime < targetDate)
                .QueryAsync();
        }
        else
        {
            data = await connection.Where<TodoInfo>(todo =>
                    todo.Status == TodoStatus.ToDo
                    && todo.IsDeleted == false
                    && todo.HasDelivered == false
                    && todo.UserId == request.UserId)
                .And(todo => todo.TargetEndTime < targetDate)
                .QueryAsync();
        }

        _logger.LogInformation($"检测到 {data.Count()} 条记录");
        // To-dos are handled one after another; an exception stops the rest of the batch and is
        // caught in OnApply.
        foreach (var todo in data) await CheckReceiveTodo(todo);
    }

    private async Task CheckReceiveTodo(TodoInfo todo)
    {
        // A type that maps to itself has no receive counterpart, so it is always resent.
        var type = todo.Type.GetReceiveType();
        if (type == todo.Type)
        {
            _logger.LogInformation("补发待办 {@todo}", todo);
            await _sender.Send(new CreateOATaskCommand(todo.UserId, todo.Id, todo.AuditId));
        }
        else
        {
            using var connection = _db.GetConnection();
            // Finds the newest pending, undeleted receive-type to-do, by highest Id, for the same
            // data key, audit and user.
            var latest = await connection.Where<TodoInfo>(item =>
                    item.Status == TodoStatus.ToDo
                    && item.IsDeleted == false
                    && item.Type == type
                    && item.DataKey == todo.DataKey
                    && item.AuditId == todo.AuditId
                    && item.UserId == todo.UserId)
                .OrderByDescing(w => w.Id)
                .Limit(1, 0)
                .FirstOrDefaultAsync();

            // With no such receive to-do, or one not yet delivered, the original is resent; a
            // delivered one leads to a resignation check instead.
            if (latest == null || !latest.HasDelivered)
            {
                _logger.LogInformation("补发待办 {@todo}", todo);
                await _sender.Send(new CreateOATaskCommand(todo.UserId, todo.Id, todo.AuditId));
            }
            else
            {
                await _sender.Send(new CheckUserResignedCommand(todo.UserId, todo.Id));
            }
        }
    }

    public override async Task OnApply(object message, IContext context)
    {
        _logger.LogInformation("{actor} 开始待办补发 {@message}", ActorId, message);
        // Errors are logged and swallowed so one failed run does not stop the actor from handling
        // later messages.
        try
        {
            await ProcessMessage(message);
        }
        catch (Exception ex)
        {
            _logger.LogError("补发待办出错: {@ex}", ex);
        }

        _logger.LogInformation("{actor} 完成待办补发", ActorId);
    }
}
