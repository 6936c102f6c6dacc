/*
 * Applies the final outcome of a project's receipt workflow to the stored project, then fans out
 * follow-up work. For a ProjectReceiptedEvent, the project is loaded by puid, its status and dates
 * are set by ReceiptType, and it is saved. A delayed receipt then publishes
 * CreateProjectReceiptEvent on the event bus. Any other receipt sends a
 * CancelProjectScheduleCommand to the actor service and publishes ProjectCompletedEvent. A
 * ProjectReceiptCancelledEvent always sets the project to Canceled. Both paths end by asking the
 * actor service to refresh the project's light object and its query index.
 */
using EasyNetQ.AutoSubscribe;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Notifications;
using DrabeVex.Events;
using DrabeVex.Repositories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听项目的回执完成事件
/// </summary>
public class ProjectReceiptedHandler : IEventConsumer<ProjectReceiptedEvent>, IEventConsumer<ProjectReceiptCancelledEvent>
{
    private readonly IProjectRepository _repository;
    private readonly IDateTime _time;
    private readonly IEventBus _bus;
    private readonly IActorService _actorService;
    private readonly ILogger<ProjectReceiptedHandler> _logger;

    public ProjectReceiptedHandler(
        IProjectRepository repository,
        IActorService actorService,
        IDateTime time,
        IEventBus bus,
        ILogger<ProjectReceiptedHandler> logger)
    {
        _repository = repository;
        _logger = logger;
        _actorService = actorService;
        _bus = bus;
        _time = time;
    }
    public async Task ConsumeAsync(ProjectReceiptedEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目回执事件: {@message}", message);

        var project = await _repository.GetProjectByPuidAsync(message.ProjectPuid);
        // Only the three listed ReceiptType values change status or dates. Any other value skips
        // the switch, but the project is still stamped with the modifier and saved below.
        switch (message.ReceiptType)
        {
            case ReceiptCompleteType.Cancelled:
                project.Status = ProjectStatus.Canceled;
                // CompletedOn takes the event's creation date rather than the clock, unlike the
                // cancelled-workflow handler below, which uses _time.Now.
                project.CompletedOn = message.EventCreationDate;
                break;
            // A delay returns the project to Received and records when and by whom it was delayed; it
            // does not close the project.
            case ReceiptCompleteType.Delayed:
                project.Status = ProjectStatus.Received;
                project.DelayOn = message.DelayEndTime;
                project.DelayBy = message.UserId;
                project.IsDelayed = true;
                break;
            case ReceiptCompleteType.Completed:
                project.Status = ProjectStatus.Completed;
                project.CompletedOn = message.EventCreationDate;
                break;
        }

        project.ModifiedBy = message.UserId;
        project.ModifiedOn = message.EventCreationDate;
        // The save is awaited before any follow-up message is sent or published.
        await _repository.UpdateAsync(project);

        if (message.ReceiptType == ReceiptCompleteType.Delayed)
        {
            //如果是延期通知, 则需要创建新的回执
            await _bus.PublishAsync(new CreateProjectReceiptEvent()
            {
                ProjectPuid = project.Puid,
                IssuedByUserId = message.UserId,
                FromSourceCode = project.FromSourceCode
            }, cancellationToken);
        }
        else
        {
            //否则, 执行取消过程调度
            var lable = message.ReceiptType == ReceiptCompleteType.Cancelled ? "取消" : "完成";
            // Every ReceiptType other than Delayed reaches this branch, and every value other than
            // Cancelled gets the completed label in the remark.
            _actorService.Send(new CancelProjectScheduleCommand()
            {
                ProjectPuid = project.Puid,
                CurrentUserId = message.UserId,
                IsDelete = false,
                Remark = "项目已" + lable + "，自动取消未完成的过程调度",
                CausingWorkflowId = message.AuditId//将回执流程id放到过程调度请求中, 表明是该流程的作用
            });

            //通知解绑mq消息对接(如在线教学考试)
            await _bus.PublishAsync(new ProjectCompletedEvent()
            {
                ProjectPuid = project.Puid,
                FromSourceCode = project.FromSourceCode,
                Status = project.Status,
            }, cancellationToken);
        }

        //刷新项目轻量对象(如果是延期,则当前项目可能存在两个状态的情况,不影响列表展示)
        _actorService.RefreshProjectLight(project.Id, true);
        //刷新项目查询索引
        _actorService.Publish(new RefreshProjectIndexNotify() { ProjectId = project.Id });
    }

    /// <summary>
    /// A receipt cancelled as a workflow always sets the project to Canceled, whatever state it
    /// was in before.
    /// </summary>
    public async Task ConsumeAsync(ProjectReceiptCancelledEvent message, CancellationToken cancellationToken = default)
    {
        _logger.LogInformation("收到项目取消事件: {@message}", message);

        var project = await _repository.GetProjectByPuidAsync(message.ProjectPuid);
        //note: 项目回执被取消流程 应该将项目的状态置为取消
        project.Status = ProjectStatus.Canceled;
        // Here the completion time comes from IDateTime at handling time, while ModifiedOn still
        // uses the event's creation date.
        project.CompletedOn = _time.Now;
        project.ModifiedBy = message.UserId;
        project.ModifiedOn = message.EventCreationDate;
        await _repository.UpdateAsync(project);

        // The causing workflow id is read from the stored project's ReceiptWorkflowId, not from
        // the event.
        _actorService.Send(new CancelProjectScheduleCommand()
        {
            ProjectPuid = project.Puid,
            CurrentUserId = message.UserId,
            IsDelete = false,
            Remark = "项目已取消，自动取消未完成的过程调度",
            CausingWorkflowId = project.ReceiptWorkflowId//将回执流程id放到过程调度请求中, 表明是该流程的作用
        });
        //刷新项目轻量对象
        _actorService.RefreshProjectLight(project.Id, true);
        //刷新项目查询索引
        _actorService.Publish(new RefreshProjectIndexNotify() { ProjectId = project.Id });
    }
}
