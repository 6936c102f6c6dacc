/*
 * On each SendUserMessageEvent, loads the message detail as seen by the recipient and hands the
 * actor service a SendEmailCommand with its URL, title and content; when the query returns null,
 * nothing is sent.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

public class SendUserEmailMessageHandler(
    IActorService actor,
    ISender sender,
    ILogger<SendUserEmailMessageHandler> logger)
    : IEventConsumer<SendUserMessageEvent>
{
    public async Task ConsumeAsync(SendUserMessageEvent message, CancellationToken cancellationToken = default)
    {
        logger.LogInformation("开始推送邮件消息: {@msg}", message);
        var msg = await sender.Send(new GetUserMessageDetailQuery
        {
            CurrentUserId = message.UserId, Id = message.MessageId
        }, cancellationToken);

        if (msg != null)
        {
            actor.Send(new SendEmailCommand(message.UserId, msg.Url, msg.Title, msg.Content, ""));
        }
    }
}
