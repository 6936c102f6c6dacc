using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 销毁关联
    /// </summary>
    public class CancelConnectOnRecalledHandler : INotificationHandler<WorkflowRecalledEvent>
    {
        readonly IActorService _actor;
        readonly IDbContext _db;
        readonly ILogger<CancelConnectOnRecalledHandler> _logger;

        public CancelConnectOnRecalledHandler(IActorService actor, ILogger<CancelConnectOnRecalledHandler> logger, IDbContext db)
        {
            _actor = actor;
            _logger = logger;
            _db = db;
        }

        public async Task Handle(WorkflowRecalledEvent notification, CancellationToken cancellationToken)
        {
            var workflow = notification.Workflow;
            _logger.LogInformation("关联回执流程: {@ids}", workflow.ConnectedAuditIds);
            // A null ConnectedAuditIds makes the comparison false, so both null and empty id lists
            // skip all work, as does any audit type that is not a receipt type.
            if (workflow.AuditType.IsReceiptType() && workflow.ConnectedAuditIds?.Length > 0)
            {
                using (var conn = _db.GetConnection())
                {
                    // Loads every connected audit in one query by matching id against the array
                    // parameter; ToList materialises them so the same objects can be edited in the
                    // loop and saved afterwards.
                    var receipts = (await conn.Where<AuditInfo>("id=ANY(@AuditIds)", new { AuditIds = workflow.ConnectedAuditIds }).QueryAsync()).ToList();
                    // None of the ids matched a row, so nothing is changed or sent and no update
                    // is issued.
                    if (receipts.Count == 0)
                    {
                        return;
                    }

                    foreach (var receipt in receipts)
                    {
                        _logger.LogInformation("开始取消关联回执流程: {id}", receipt.Id);
                        // Each connected audit is overwritten with the recalled workflow's receipt
                        // data, audit data and flow before its state calls, so all of them carry
                        // the same content afterwards.
                        receipt.Data.ReceiptData = workflow.Data.ReceiptData;
                        receipt.Data.AuditData = workflow.Data.AuditData;
                        receipt.Flow = workflow.Flow;
                        // The three state calls run in this fixed order with the recalling user
                        // and the workflow's modification time; ModifiedOn must have a value here,
                        // or .Value throws.
                        receipt.Reject(notification.UserId, workflow.ModifiedOn.Value);
                        receipt.Reset(notification.UserId, workflow.ModifiedOn.Value);
                        receipt.Receive(notification.UserId, workflow.ModifiedOn.Value);
                        receipt.ModifiedOn = workflow.ModifiedOn.Value;
                        receipt.ModifiedBy = workflow.ModifiedBy;
                        //发回执未读消息
                        _actor.Send(
                            new SendConnectTodoCommand
                            {
                                Workflow = receipt,
                                CurrentProcessUserId = notification.UserId,
                                FromType = TodoFromType.Recall,
                                DisableRejectOASend = true,
                                Remark = notification.Remark
                            });
                        //发送回执撤回事件
                        var evt = new ProjectReceiptRecalledEvent
                        {
                            ProjectPuid = receipt.DataKey,
                            UserId = receipt.ResponsiblePerson
                        };
                        // Unlike the third handler, this event names the receipt's responsible
                        // person rather than the recalling user, with the receipt's DataKey as the
                        // project id.
                        _actor.Send(new SendEventNotifyCommand(evt));
                        _logger.LogInformation("发送回执撤回事件: {id}", receipt.Id);
                    }
                    // All edited receipts are saved together only after the loop, so the messages
                    // for every receipt are queued before any row is written.
                    await conn.UpdateAsync(receipts);
                }
            }
        }
    }

    /// <summary>
    /// 项目新增或调整撤回后，逻辑处理
    /// </summary>
    public class NotifyProjectDropOnRecalledHandler : INotificationHandler<WorkflowRecalledEvent>
    {
        readonly IActorService _actor;
        readonly ILogger<NotifyProjectDropOnRecalledHandler> _logger;

        public NotifyProjectDropOnRecalledHandler(IActorService actor, ILogger<NotifyProjectDropOnRecalledHandler> logger)
        {
            _actor = actor;
            _logger = logger;
        }

        void NotifyProjectDrop(AuditInfo workflow, string userId)
        {
            //删除新增审批流程的临时项目
            if (workflow.AuditType is AuditType.ProjectIssue or AuditType.ProjectChange)
            {
                // Project ids come from GetAddedProjectPuids on the recalled workflow; any other
                // audit type sends nothing.
                var evt = new DropProjectsEvent
                {
                    ProjectPuids = workflow.GetAddedProjectPuids(),
                    AuditType = workflow.AuditType,
                    UserId = userId,
                    AuditId = workflow.Id
                };
                _logger.LogInformation("发布项目{type}撤回通知: {@event}", workflow.AuditType.GetDescription(), evt);
                _actor.Send(new SendEventNotifyCommand(evt));
            }
        }

        public Task Handle(WorkflowRecalledEvent notification, CancellationToken cancellationToken)
        {
            NotifyProjectDrop(notification.Workflow, notification.UserId);

            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// 回执撤回后逻辑处理
    /// </summary>
    public class NotifyProjectReceiptOnRecalledHandler : INotificationHandler<WorkflowRecalledEvent>
    {
        readonly IActorService _actor;
        readonly ILogger<NotifyProjectReceiptOnRecalledHandler> _logger;

        public NotifyProjectReceiptOnRecalledHandler(IActorService actor, ILogger<NotifyProjectReceiptOnRecalledHandler> logger)
        {
            _logger = logger;
            _actor = actor;
        }

        void NotifyProjectReceiptRecalled(AuditInfo workflow, string userId)
        {
            if (workflow.AuditType.IsReceiptType())
            {
                // The workflow's DataKey is passed as the project id and the recalling user as
                // UserId.
                var evt = new ProjectReceiptRecalledEvent
                {
                    ProjectPuid = workflow.DataKey,
                    UserId = userId
                };
                _logger.LogInformation("发布项目回执 {id} 驳回通知: {@event}", workflow.DataKey, evt);
                _actor.Send(new SendEventNotifyCommand(evt));
            }
        }

        public Task Handle(WorkflowRecalledEvent notification, CancellationToken cancellationToken)
        {
            NotifyProjectReceiptRecalled(notification.Workflow, notification.UserId);

            return Task.CompletedTask;
        }
    }
}
