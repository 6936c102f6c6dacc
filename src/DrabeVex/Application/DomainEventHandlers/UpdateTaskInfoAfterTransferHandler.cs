/*
 * Handles a workflow transfer event by moving the work from the user who transferred it to the
 * account named in the event. Handle first eliminates the transferring user's latest matching
 * receive to-do, then creates the receiving account's to-do, any OA task and one task record.
 * Last, it refreshes the project index when the audit type calls for it. Apart from one database
 * query in the cleanup step, every write goes out as a MediatR command, and the handler keeps no
 * mutable state of its own.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Events;

namespace DrabeVex.Application.DomainEventHandlers
{
    public class UpdateTaskInfoAfterTransferHandler : INotificationHandler<WorkflowTransferedEvent>
    {
        private readonly IDbContext _db;
        private readonly ILogger<UpdateTaskInfoAfterTransferHandler> _logger;
        private readonly IIdentityService _identityService;
        private readonly IMediator _mediator;
        private readonly IDateTime _time;

        public UpdateTaskInfoAfterTransferHandler(IDbContext db, ILogger<UpdateTaskInfoAfterTransferHandler> logger, IMediator mediator, IDateTime time, IIdentityService identityService)
        {
            _db = db;
            _logger = logger;
            _mediator = mediator;
            _time = time;
            _identityService = identityService;
        }

        public async Task Handle(WorkflowTransferedEvent notification, CancellationToken cancellationToken)
        {
            _logger.LogInformation("开始处理转办任务 {@msg}", notification);
            // The cleanup is keyed on notification.UserId, the user giving the work away, while
            // the next step creates work for notification.Account.
            await ClearReceiveTodo(notification.Workflow, notification.UserId);
            await CreateNewTaskForTransferAccount(notification);

            // The index refresh runs only after the to-do and task commands have been sent.
            // Whether it runs depends only on the audit type, and it uses the project PUIDs held
            // in the workflow data.
            if (notification.Workflow.AuditType.ShouldRefreshProjectIndex())
            {
                var data = notification.Workflow.Data;
                await _mediator.Send(new RefreshProjectIndexCommand(data.ProjectPuids), cancellationToken);
            }

            // This log entry names the receiving account, not the user who made the transfer.
            _logger.LogInformation("新增 {user} 待办及创建任务待办", notification.Account);
        }

        /// <summary>
        /// Only receipt-type workflows that are not Approved are handled here. When the receive type
        /// equals the audit type, nothing is cleared.
        /// </summary>
        private async Task ClearReceiveTodo(AuditInfo wf, string userId)
        {
            //如果是主体类型的收文，则消除收文方未读待办，并将收文方任务设置为已完成
            if (wf.AuditType.IsReceiptType(true) && wf.Status != AuditStatus.Approved)
            {
                var receiveType = wf.AuditType.GetReceiveType();
                if (receiveType != wf.AuditType)
                {
                    // The query picks at most one row: the newest (highest Id) non-deleted to-do
                    // of the receive type on this workflow for this user whose status is Done. If
                    // no row matches, nothing is eliminated.
                    var receiveTodo = await _db.GetConnection("Default")
                        .Where<TodoInfo>(todo => todo.Type == receiveType)
                        .And(todo => todo.AuditId == wf.Id)
                        .And(todo => todo.UserId == userId)
                        .And(todo => todo.IsDeleted == false)
                        .And(todo => todo.Status == TodoStatus.Done)
                        .OrderByDescing(w => w.Id)
                        .Limit(1)
                        .FirstOrDefaultAsync();
                    if (receiveTodo != null)
                    {
                        // Elimination is keyed on the found to-do's own user and Id, not on the
                        // workflow.
                        await _mediator.Send(new EliminateOATaskCommand(receiveTodo.UserId, receiveTodo.Id));
                    }
                }
            }
        }

        /// <summary>
        /// The first to-do is always created. What follows depends on whether the workflow is still
        /// unsubmitted (a task transfer) or not (an approval transfer). The method always ends with
        /// one task record linked to that first to-do.
        /// </summary>
        private async Task CreateNewTaskForTransferAccount(WorkflowTransferedEvent notification)
        {
            var workflow = notification.Workflow;
            // The receiving account's UserId and Name fill the UserId and UserName fields of every
            // to-do created below.
            var transferAccount = await _identityService.GetUserAsync(notification.Account);
            // The responsible person on the new to-dos is the current process person when the
            // event carries one, and otherwise the user who raised the transfer.
            var transferRaiser = await _identityService.GetUserAsync(notification.CurrentProcessPersonId ?? notification.UserId);

            //新增待办
            var isTaskTransfer = workflow.Status.IsUnSubmitted();
            // This ToDo transfer to-do is always created. Its Id is linked to every OA task and task
            // record that follows.
            var todo = await _mediator.Send(new CreateTodoInfoCommand()
            {
                Name = workflow.GetDataTitle(),
                ResponsiblePersonId = transferRaiser.UserId,
                ResponsiblePersonName = transferRaiser.Name,
                TargetEndTime = workflow.GetTargetEndTime(),
                WorkflowTitle = workflow.Title,
                DataKey = workflow.DataKey,
                AuditStatus = workflow.Status,
                Status = TodoStatus.ToDo, //状态为已转办
                AuditId = workflow.Id,
                UserId = transferAccount.UserId, //转办人接收新待办
                UserName = transferAccount.Name,
                Type = workflow.AuditType,
                FromType = isTaskTransfer ? TodoFromType.WorkflowTransfer : TodoFromType.AuditTransfer,
                Remark = notification.Remark,
                //如果是任务转办，则打开任务的待办，否则打开审批页
                Url = isTaskTransfer
                        ? PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id)
                        : PageUrl.GetTaskApprovalUrl(workflow.AuditType, workflow.Id)
            });

            //任务转办
            if (isTaskTransfer)
            {
                //如果是子体的收文类型，则生成主体新待办并生成 OA 任务
                if (workflow.AuditType.IsReceiptType(true))
                {
                    // For receipt-type task transfers, a second to-do is created with the receive
                    // type and Done status. The OA task is attached to this second to-do, not to
                    // the first one.
                    var newTodo = await _mediator.Send(new CreateTodoInfoCommand()
                    {
                        Name = workflow.GetDataTitle(),
                        ResponsiblePersonId = transferRaiser.UserId,
                        ResponsiblePersonName = transferRaiser.Name,
                        TargetEndTime = workflow.GetTargetEndTime(),
                        WorkflowTitle = workflow.Title,
                        AuditStatus = workflow.Status,
                        DataKey = workflow.DataKey,
                        Status = TodoStatus.Done,
                        AuditId = workflow.Id,

                        UserId = transferAccount.UserId, //转办人接收新待办
                        UserName = transferAccount.Name,
                        FromType = TodoFromType.WorkflowTransfer,
                        Remark = notification.Remark,

                        Type = workflow.AuditType.GetReceiveType(),

                        //如果接收字段为 more 项目接收，则打开主体任务的待办
                        Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id)
                    });
                    await _mediator.Send(new CreateOATaskCommand(transferAccount.UserId, newTodo.Id, workflow.Id));

                    // IsReceiptType(false) is a separate check from the outer IsReceiptType(true).
                    // Only when it also passes is a project-receipt transfer event sent, with the
                    // workflow's DataKey as the project PUID.
                    if (workflow.AuditType.IsReceiptType(false))
                    {
                        var evt = new ProjectReceiptTransferedEvent()
                        {
                            UserId = notification.UserId,
                            TransferToUserId = notification.Account,
                            ProjectPuid = workflow.DataKey
                        };
                        await _mediator.Send(new SendEventNotifyCommand(evt));
                    }
                }
                else //直接新增任务
                {
                    // For other task transfers, the OA task is created only when the to-do's
                    // target end time passes ShouldSendTodo against the current time from
                    // IDateTime. Otherwise the to-do exists without an OA task.
                    if (todo.TargetEndTime.ShouldSendTodo(_time.Now))
                    {
                        await _mediator.Send(new CreateOATaskCommand(transferAccount.UserId, todo.Id, workflow.Id));
                    }
                }
            }
            else if (todo.Status == TodoStatus.ToDo)
            {
                //如果是已转办状态，则生成 OA 任务，否则不生成
                await _mediator.Send(new CreateOATaskCommand(transferAccount.UserId, todo.Id, workflow.Id));
            }

            // This is logged on every path, before the task record is created.
            _logger.LogInformation("消除 {user} 待办及更新任务状态为已转办", notification.UserId);

            // Task transfers copy the workflow's own task type. Approval transfers always become
            // Flow.
            await _mediator.Send(new CreateTaskInfoCommand()
            {
                Workflow = workflow,
                UserId = notification.Account,
                TodoId = todo.Id,
                Type = isTaskTransfer ? workflow.AuditType.GetTaskType() : TaskInfoType.Flow //复制原流程的类型生成任务
            });
        }
    }
}
