/*
 * Pushes and retracts chat service to-do cards for OA events, which arrive either directly as
 * events or as commands whose handlers forward to the same consumers. Sending checks the feature
 * flag and the user's chat link, and loads the to-do item. It then writes a log entry, sends the
 * card, and attaches the request, the response, the success flag and the message id to that log.
 * Removal finds the latest finished creation log for the item. When that log holds a message id,
 * it writes a removal log marked successful, without calling the chat service. The _client field
 * is reassigned on each consume call.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using Flurl;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using DrabeVex.WeWork.Models;
using DrabeVex.WeWork.Services;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;

namespace DrabeVex.Application.DomainEventHandlers
{
    /// <summary>
    /// 企业微信
    /// </summary>
    public class WeWorkTodoHandler :
        IEventConsumer<SendOAEvent>,
        IEventConsumer<RemoveOAEvent>,
        IRequestHandler<SendWeWorkTodoCommand>,
        IRequestHandler<RemoveWeWorkTodoCommand>
    {
        private readonly ISender _sender;
        private readonly IDbContext _db;
        /// <summary>
        /// This field is not readonly and stays unset until a consume call assigns it, so the two
        /// consumers share it on one instance.
        /// </summary>
        private IWeWorkService _client;
        private readonly IServiceProvider _provider;
        private readonly IConfiguration _config;
        private readonly ILogger<WeWorkTodoHandler> _logger;

        /// <summary>
        /// The source tag is written as TargetSource on every log, added as the "from" query value,
        /// and matched when removal searches the logs, so all three uses must agree.
        /// </summary>
        private readonly string WEWORK = ThridPartyUserType.WeWork.GetDescription();

        public WeWorkTodoHandler(ISender sender,
            IDbContext db,
            IConfiguration config,
            IServiceProvider provider,
            ILogger<WeWorkTodoHandler> logger)
        {
            _sender = sender;
            _logger = logger;
            _provider = provider;
            _config = config;
            _db = db;
        }

        public async Task ConsumeAsync(SendOAEvent message, CancellationToken cancellationToken = new CancellationToken())
        {
            // Disabled setups return here before any query is run.
            if (!_config.IsWeWorkEnabled()) return;
            // A null result means the user has no chat service link, and the event is dropped
            // without a log.
            var weworkUser = await GetUserAsync(message.UserId);
            if (weworkUser == null) return;

            _client = _provider.GetRequiredService<IWeWorkService>();

            _logger.LogInformation("开始推送企业微信卡片消息: {@msg}", message);

            using var conn = _db.GetConnection("Default");

            var model = await conn.GetAsync<TodoInfo>(message.TodoId);

            // For a missing or deleted item, nothing is logged and nothing is sent.
            if (model == null || model.IsDeleted) return;

            // The log is created before sending so the outcome can be attached by logId
            // afterwards. If SendMessageAsync throws, this log never receives its result. Desc
            // picks the to-read text when Status is ToRead, and the to-do text otherwise.
            var logId =
                await _sender.Send(new CreateOALogCommand
                {
                    UserId = message.UserId,
                    TodoId = message.TodoId,
                    AuditId = message.AuditId,
                    Type = OALogType.CreateOA,
                    TargetSource = WEWORK,
                    Data = message,
                    Desc = model.Status == TodoStatus.ToRead ? "发待阅" : "发待办"
                }, cancellationToken);

            var request = new WeWorkMessageModel
            {
                UserIds = new[] { weworkUser.Id ?? model.UserId },
                Title = model.Type.GetDescription(),
                Content = model.Title,
                Url = LeanApp.WebHost.AppendPathSegment(message.Url, false).SetQueryParam("from", WEWORK)
            };

            var result = await _client.SendMessageAsync(request);

            // Removal later needs a done creation log with a MessageId, and this step is the one
            // that passes the response's Msgid on.
            await _sender.Send(
                new SyncOALogInfoCommand(logId, request.ToJson(), result.ToJson(),
                    result.IsSuccessful(), result.Msgid), cancellationToken);
        }


        public async Task ConsumeAsync(RemoveOAEvent message, CancellationToken cancellationToken = new CancellationToken())
        {
            if (!_config.IsWeWorkEnabled()) return;
            var weworkUser = await GetUserAsync(message.UserId);
            if (weworkUser == null) return;

            _client = _provider.GetRequiredService<IWeWorkService>();

            using var conn = _db.GetConnection("Default");

            // Only successful creation logs for this item and source count, and the newest one by
            // CreatedOn wins.
            var log = await conn.Where<OaLogInfo>(ti => ti.TodoId == message.TodoId)
                .And(ti => ti.TargetSource == WEWORK)
                .And(ti => ti.Type == OALogType.CreateOA)
                .And(ti => ti.IsDone)
                .OrderByDescing(ti => ti.CreatedOn)
                .FirstOrDefaultAsync();

            // With no such log, or with a blank message id, nothing is removed and nothing is
            // logged.
            if (log != null && log.MessageId.IsNotNullAndWhiteSpace())
            {
                // A missing item stops the removal, as on the send path; the log needs its AuditId
                // and Status.
                var model = await conn.GetAsync<TodoInfo>(message.TodoId);
                if (model == null) return;

                // AuditId is read from the stored item, not from the remove event.
                var logId =
                    await _sender.Send(new CreateOALogCommand
                    {
                        UserId = message.UserId,
                        TodoId = message.TodoId,
                        AuditId = model.AuditId,
                        Type = OALogType.ElinimateOA,
                        Data = message,
                        TargetSource = WEWORK,
                        Desc = model.Status == TodoStatus.ToRead ? "消待阅" : "消待办"
                    }, cancellationToken);

                // No chat service call is made here. The new log copies the original request data
                // and message id, and it is marked successful with a fixed note.
                await _sender.Send(
                    new SyncOALogInfoCommand(logId, log.Data, "企业微信消待办，暂不处理",
                        true, log.MessageId), cancellationToken);
            }
        }

        /// <summary>
        /// Forwards to the event consumer, so commands and events run the same checks.
        /// </summary>
        public async Task Handle(SendWeWorkTodoCommand request, CancellationToken cancellationToken)
        {
            await ConsumeAsync(request.Message, cancellationToken);
        }

        public async Task Handle(RemoveWeWorkTodoCommand request, CancellationToken cancellationToken)
        {
             await ConsumeAsync(request.Message, cancellationToken);
        }

        /// <summary>
        /// Loads the user through a query, then resolves the chat service link. Callers treat a
        /// null result as "no link".
        /// </summary>
        async Task<ThridPartyUser> GetUserAsync(string userId)
        {
            var user = await _sender.Send(new GetUserInfoQuery { UserId = userId });

            var thridParty = await user.GetByThridPartyAsync(ThridPartyUserType.WeWork, _provider);

            return thridParty;
        }
    }
}
