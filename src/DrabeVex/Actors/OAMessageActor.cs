using System.Collections.Concurrent;

using Dapper.Smoothie;

using NorvoRix.Actors;

using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;

using MediatR;

using Microsoft.Extensions.Options;

namespace DrabeVex.Actors;

public class SendOAMessage
{
    public string UserId { get; set; }

    public string TodoId { get; set; }

    public string AuditId { get; set; }
}

public class EliminateOAMessage
{
    public string UserId { get; set; }

    public string TodoId { get; set; }
}

public class OAMessageActor : PersistActor
{
    private readonly ILogger<OAMessageActor> _logger;
    private readonly AppSettings _settings;
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly IMediator _mediator;
    private readonly IEventBus _eventBus;

    public OAMessageActor(ILogger<OAMessageActor> logger, IDbContext db, IDateTime time, IEventBus eventBus,
        IMediator mediator, IActorProvider provider, IOptionsSnapshot<AppSettings> option) : base(provider, logger)
    {
        _logger = logger;
        _db = db;
        _time = time;
        _mediator = mediator;
        _eventBus = eventBus;
        // Settings are read once from the snapshot at construction, so the whitelist stays fixed
        // for this actor instance.
        _settings = option.Value;
    }

    /// <summary>
    /// 是否发送OA和微信
    /// </summary>
    /// <param name="todo"></param>
    /// <returns></returns>
    public bool ShouldSendOAAndWework(TodoInfo todo)
    {
        var canPostOaAndWework = false;

        // An empty or blank whitelist lets every user through.
        if (_settings.OAUsersWhiteList.IsNullOrWhiteSpace())
        {
            canPostOaAndWework = true;
        }
        else
        {
            // Runs of commas and semicolons split the list, so "u1,u2;;u3" gives u1, u2 and u3,
            // and the to-do's UserId must match one entry.
            var list = _settings.OAUsersWhiteList.SplitByRegex("[,;]+");

            if (list.Contains(todo.UserId))
            {
                canPostOaAndWework = true;
            }
        }

        return canPostOaAndWework;
    }

    private async Task SendOA(SendOAMessage request)
    {
        using var conn = _db.GetConnection();

        var todo = await conn.GetAsync<TodoInfo>(request.TodoId);

        _logger.LogInformation("发送 OA 待办: {@msg},{@request}", todo, request);

        if (todo != null)
        {
            var canPostOaAndWework = ShouldSendOAAndWework(todo);

            if (canPostOaAndWework)
            {
                // The jump URL is created before publishing, and the to-do id is passed as both
                // its Id and Remark.
                var url = await _mediator.Send(new CreateJumpUrlCommand() { Url = todo.Url, Type = JumpType.Todo, Remark = todo.Id, Id = todo.Id });

                await _eventBus.PublishAsync(new SendOAEvent()
                {
                    UserId = request.UserId,
                    TodoId = request.TodoId,
                    AuditId = request.AuditId,
                    Url = url
                });
            }

            // Delivery is recorded even when the whitelist blocked publishing.
            todo.HasDelivered = true;
            todo.ModifiedOn = _time.Now;
            await conn.UpdateAsync(todo);
        }
    }

    public async Task EliminateOA(EliminateOAMessage request)
    {
        using var conn = _db.GetConnection();

        var todo = await conn.GetAsync<TodoInfo>(request.TodoId);

        _logger.LogInformation("消 OA 待办: {@msg},{@request}", todo, request);

        if (todo != null)
        {
            var canPostOaAndWework = ShouldSendOAAndWework(todo);

            if (canPostOaAndWework)
            {
                await _eventBus.PublishAsync(new RemoveOAEvent()
                {
                    UserId = request.UserId,
                    TodoId = request.TodoId
                });
            }

            // The row is kept and flagged deleted rather than removed.
            todo.IsDeleted = true;
            todo.Status = TodoStatus.NoNeed;
            todo.ModifiedOn = _time.Now;

            await conn.UpdateAsync(todo);
        }
    }

    /// <summary>
    /// Unlike ChatActor, no reply is sent and errors are only logged, so callers cannot tell
    /// whether processing succeeded.
    /// </summary>
    public async override Task OnApply(object message, Proto.IContext context)
    {
        _logger.LogInformation("{actor} 开始待办处理 {@message}", ActorId, message);

        try
        {
            // Any other message type matches no case and only produces the two log lines.
            switch (message)
            {
                case SendOAMessage req:
                    await SendOA(req);
                    break;

                case EliminateOAMessage req:
                    await EliminateOA(req);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("待办处理异常: {@ex}", ex);
        }

        _logger.LogInformation("{actor} 完成待办处理", ActorId);
    }
}
