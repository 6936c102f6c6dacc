/*
 * Turns five receipt events into project status updates. Each update is an
 * UpdateProjectStatusCommand sent through one actor service, carrying the new status, the acting
 * user and the project puid. Received and recalled both map to Received, and submitted maps to
 * Submitted. Rejected and transferred use the status carried on the event, falling back to
 * Received when it is null. Only the transfer also sets TransferToUserId on the command. Each
 * handler just sends and returns a completed task, so it does not wait for the status change to be
 * applied.
 */
using EasyNetQ.AutoSubscribe;
using DrabeVex.Application.Commands;
using DrabeVex.Events;
using Microsoft.Extensions.Logging;
using NorvoRix.Actors;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 处理回执提交项目状态变化,通过actor发送更改项目状态的命令, 实际上是查找出项目对应的 actor后执行, 可以保证同一项目先后执行的顺序
/// </summary>
public class ProjectReceiptStatusChangeHandler :
    IEventConsumer<ProjectReceiptReceivedEvent>, IEventConsumer<ProjectReceiptSubmittedEvent>,
    IEventConsumer<ProjectReceiptRecalledEvent>, IEventConsumer<ProjectReceiptRejectedEvent>, IEventConsumer<ProjectReceiptTransferedEvent>
{
    private readonly INorvoRixActorService _actor;
    private readonly ILogger<ProjectReceiptStatusChangeHandler> _logger;

    public ProjectReceiptStatusChangeHandler(
        INorvoRixActorService actor, ILogger<ProjectReceiptStatusChangeHandler> logger)
    {
        _logger = logger;
        _actor = actor;
    }
    /// <summary>
    /// Shared by the received, submitted, recalled and rejected handlers. The transfer handler
    /// builds its own command because it must also set TransferToUserId.
    /// </summary>
    private void UpdateProjectStatus(string userId, string puid, ProjectStatus status)
    {
        _actor.Send(new UpdateProjectStatusCommand(status, userId, puid));
    }
    public Task ConsumeAsync(ProjectReceiptReceivedEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目已接收事件: {@message}", message);
        //更改项目状态(已接收)
        UpdateProjectStatus(message.UserId, message.ProjectPuid, ProjectStatus.Received);
        return Task.CompletedTask;

    }

    public Task ConsumeAsync(ProjectReceiptSubmittedEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目回执提交事件: {@message}", message);
        //更改项目状态(已回复)
        UpdateProjectStatus(message.UserId, message.ProjectPuid, ProjectStatus.Submitted);
        return Task.CompletedTask;
    }

    public Task ConsumeAsync(ProjectReceiptRecalledEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目回执提交撤回事件: {@message}", message);
        //更改项目状态(回复撤回from 已回复 变更为 已接收 )
        UpdateProjectStatus(message.UserId, message.ProjectPuid, ProjectStatus.Received);
        return Task.CompletedTask;
    }

    public Task ConsumeAsync(ProjectReceiptRejectedEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目回执提交驳回事件: {@message}", message);
        //更改项目状态(回复撤回from 已回复 变更为 已接收 ), 驳回则使用回执的状态 
        UpdateProjectStatus(message.UserId, message.ProjectPuid, message.Status ?? ProjectStatus.Received);
        return Task.CompletedTask;
    }

    public Task ConsumeAsync(ProjectReceiptTransferedEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目回执转办事件: {@message}", message);
        _actor.Send(new UpdateProjectStatusCommand(message.Status ?? ProjectStatus.Received, message.UserId, message.ProjectPuid)
        {
            TransferToUserId = message.TransferToUserId
        });
        return Task.CompletedTask;

    }
}
