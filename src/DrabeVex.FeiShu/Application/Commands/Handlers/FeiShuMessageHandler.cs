/*
 * Delivers to-do and to-read notices to FeiShu and later updates them when the item is cleared,
 * logging each attempt. Both paths first resolve the user's FeiShu binding and stop if there is
 * none. Each then loads the to-do row, creates an OA log entry, calls the FeiShu client, and
 * attaches the raw response and success flag to that entry. The removal path finds the message to
 * update through the newest send log for the same to-do. A to-do whose send was never logged with
 * a message id is therefore not updated.
 */
using Dapper.Smoothie;
using Flurl;
using DrabeVex.Database;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using DrabeVex.FeiShu.Models;
using DrabeVex.FeiShu.Services;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers;

public class FeiShuMessageHandler : 
    IRequestHandler<SendMessageCommand>, IRequestHandler<UpdateMessageCommand>
{
    private readonly ISender _sender;
    private readonly IDbContext _db;
    private readonly IServiceProvider _provider;
    /// <summary>
    /// Not readonly: each ConsumeAsync resolves a client from the service provider and stores it
    /// here before using it.
    /// </summary>
    private IFeiShuService _client;
    private readonly IConfiguration _config;
    private readonly ILogger<FeiShuMessageHandler> _logger;
    private readonly string FEISHU = EnumHelper.GetDescription(ThridPartyUserType.FeiShu);

    public FeiShuMessageHandler(
        ISender sender,
        IDbContext db,
        IConfiguration config,
        IServiceProvider provider,
        ILogger<FeiShuMessageHandler> logger)
    {
        _sender = sender;
        _logger = logger;
        _config = config;
        _db = db;
        _provider = provider;
    }

    /// <summary>
    /// 发起通知
    /// </summary>
    public async Task Handle(SendMessageCommand request, CancellationToken cancellationToken)
    {
        await ConsumeAsync(request.OAEvent, cancellationToken);
    }

    /// <summary>
    /// 更新通知
    /// </summary>
    public async Task Handle(UpdateMessageCommand request, CancellationToken cancellationToken)
    {
        await ConsumeAsync(request.OAEvent, cancellationToken);
    }

    public async Task ConsumeAsync(SendOAEvent message, CancellationToken cancellationToken = default)
    {
        var feishuUser = await GetUserAsync(message.UserId);
        if (feishuUser == null) return;
        _client = _provider.GetRequiredService<IFeiShuService>();
        _logger.LogInformation("收到飞书消息推送: {@msg}", message);
        using var conn = _db.GetConnection();
        var model = await conn.GetAsync<TodoInfo>(message.TodoId);
        // Missing or deleted to-dos are skipped before any log entry is written.
        if (model == null || model.IsDeleted) return;
        // The log entry is created before the FeiShu call so that its returned id can receive the
        // outcome afterwards. The description tells a to-read apart from a to-do.
        var logId = await _sender.Send(new CreateOALogCommand
        {
            UserId = message.UserId,
            TodoId = message.TodoId,
            AuditId = message.AuditId,
            Type = OALogType.CreateOA,
            Data = message,
            TargetSource = FEISHU,
            Desc = model.TodoType == TodoType.ToRead ? "发待阅" : "发待办"
        }, cancellationToken);
        // MessageId reuses the to-do id. The user falls back to the to-do's own user id when the
        // binding has no FeiShu id. The link is the web host plus the event's relative url, with a
        // from parameter set to the FeiShu source name.
        var request = new FeiShuMessageModel
        {
            MessageId = model.Id, // 使用待办ID
            UserId = feishuUser.Id ?? model.UserId,
            Title = model.Type.GetDescription(),
            Content = model.Title,
            Url = LeanApp.WebHost.AppendPathSegment(message.Url, false)
                .SetQueryParam("from", FEISHU, false)
        };
        var result = await _client.SendMessageAsync(request);
        var feishuResult = result.To<FeiShuMessageResult>();
        // If the parsed result is null, the attempt is logged as failed with no message id.
        await _sender.Send(new SyncOALogInfoCommand(logId, request, result, feishuResult?.IsSuccessful() ?? false, feishuResult?.Data?.MessageId), cancellationToken);
    }

    public async Task ConsumeAsync(RemoveOAEvent message, CancellationToken cancellationToken = default)
    {
        var feishuUser = await GetUserAsync(message.UserId);
        if (feishuUser == null) return;
        _client = _provider.GetRequiredService<IFeiShuService>();
        using var conn = _db.GetConnection();
        // Takes the newest CreateOA log sent to FeiShu for this to-do. Its message id names the
        // message that gets updated.
        var log = await conn.Where<OaLogInfo>(ti => ti.TodoId == message.TodoId)
            .And(ti => ti.TargetSource == FEISHU)
            .And(ti => ti.Type == OALogType.CreateOA)
            .OrderByDescing(ti => ti.CreatedOn).FirstOrDefaultAsync();
        if (log != null && log.MessageId.IsNotNullAndWhiteSpace())
        {
            // A missing to-do row stops the removal, as on the send path.
            var model = await conn.GetAsync<TodoInfo>(message.TodoId);
            if (model == null) return;
            // AuditId comes from the to-do row here, while the send path takes it from the event.
            var logId = await _sender.Send(new CreateOALogCommand
            {
                UserId = message.UserId,
                TodoId = message.TodoId,
                AuditId = model.AuditId,
                Type = OALogType.ElinimateOA,
                Data = message,
                TargetSource = FEISHU,
                Desc = model.TodoType == TodoType.ToRead ? "消待阅" : "消待办"
            }, cancellationToken);
            // The update link points to the to-do's jump url rather than a url from the event, and
            // carries the same from parameter.
            var result = await _client.UpdateMessageAsync(log.MessageId,
               new FeiShuMessageModel
               {
                   MessageId = model.Id,
                   UserId = feishuUser.Id ?? model.UserId,
                   Title = model.Type.GetDescription(),
                   Content = model.Title,
                   Url = LeanApp.WebHost.AppendPathSegment(WebExtensions.GetJumpUrl(model.Id), false)
                     .SetQueryParam("from", FEISHU, false)
               });
            var feishuResult = result.To<FeiShuMessageResult>();
            // The log reuses the original send's data and message id, because the update targets
            // that same message.
            await _sender.Send(new SyncOALogInfoCommand(logId, log.Data, result, feishuResult?.IsSuccessful() ?? false, log.MessageId), cancellationToken);
        }
    }

    /// <summary>
    /// Returns this user's binding to the FeiShu source, or null when none exists.
    /// </summary>
    private async Task<ThridPartyUser?> GetUserAsync(string userId)
    {
        return await _sender.Send(new GetThridPartyUserQuery
        {
            FromSource = FEISHU,
            UserId = userId
        });
    }
}
