/*
 * Pushes server-sent events to a user. A sent message is delivered as JSON under an empty event
 * name, followed by the user's unread count under unread-count, and a read event pushes only the
 * refreshed count. Both counts come from GetUserMessageCountQuery with HasRead false.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Application.Queries;
using DrabeVex.Events;
using DrabeVex.SSE;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class SendUserSSEMessageHandler(
    ISender sender,
    ILogger<SendUserSSEMessageHandler> logger, ISSEService sse)
    : IEventConsumer<SendUserMessageEvent>, IEventConsumer<ReadUserMessageEvent>
{
    public async Task ConsumeAsync(SendUserMessageEvent message, CancellationToken cancellationToken = default)
    {
        logger.LogInformation("开始推送 SSE 消息: {@msg}", message);
        var msg = await sender.Send(new GetUserMessageDetailQuery
        {
            CurrentUserId = message.UserId, Id = message.MessageId
        }, cancellationToken);

        if (msg != null)
        {
            await sse.SendUserAsync(message.UserId, string.Empty, msg.ToJson());
        }

        // Runs even when the detail query returned null, so the unread count is pushed in every
        // case.
        var unread = await sender.Send(new GetUserMessageCountQuery
        {
            CurrentUserId = message.UserId,
            HasRead = false
        }, cancellationToken);

        await sse.SendUserAsync(message.UserId, "unread-count", unread.ToString());
    }

    public async Task ConsumeAsync(ReadUserMessageEvent message, CancellationToken cancellationToken = default)
    {
        var unread = await sender.Send(new GetUserMessageCountQuery
        {
            CurrentUserId = message.UserId,
            HasRead = false
        }, cancellationToken);

        await sse.SendUserAsync(message.UserId, "unread-count", unread.ToString());
    }
}
