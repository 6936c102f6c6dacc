/*
 * Receives a request to start a project receipt round, logs it, and hands its fields to the actor
 * service as a create-receipt command, waiting for that call to complete.
 */
using DrabeVex.Actors;
using EasyNetQ.AutoSubscribe;
using Microsoft.Extensions.Logging;
using DrabeVex.Events;
using MediatR;
using EasyNetQ;
using DrabeVex.Application.Commands;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听下发流程事件, 调用自身服务将下发流程的实体保存到数据库
/// </summary>
public class ProjectIssuedHandler : IEventConsumer<CreateProjectReceiptEvent>
{
    private readonly ILogger<ProjectIssuedHandler> _logger;
    private readonly IActorService _actor;
    public ProjectIssuedHandler(IActorService actor, ILogger<ProjectIssuedHandler> logger)
    {
        _actor = actor;
        _logger = logger;
    }
    public async Task ConsumeAsync(CreateProjectReceiptEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目回执流程创建事件: {@message}", message);

        // The delay path in the receipt handler publishes this event with only the PUID, issuer
        // and source code set, so EventCreationDate and ShouldSendReceiceTodo arrive with whatever
        // defaults the event type gives them.
        await _actor.CreateReceiptAsync(new CreateProjectReceiptCommand(
            message.ProjectPuid,
            message.IssuedByUserId,
            message.EventCreationDate,
            message.ShouldSendReceiceTodo
            ));
    }
}
