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
    /// 审批驳回后，销毁关联流程
    /// </summary>
    public class CancelConnectOnRejectedHandler : INotificationHandler<WorkflowRejectedEvent>
    {
        /// <summary>
        /// Commands queued here are not awaited, so notices can go out before the database update
        /// at the end of Handle finishes.
        /// </summary>
        readonly IActorService _actor;
        readonly IDbContext _db;
        readonly ILogger<CancelConnectOnRejectedHandler> _logger;

        public CancelConnectOnRejectedHandler(IActorService actor, IDbContext db, ILogger<CancelConnectOnRejectedHandler> logger)
        {
            _actor = actor;
            _logger = logger;
            _db = db;
        }

        /// <summary>
        /// The notification supplies the rejecting user, the remark and the reject-OA flag. These
        /// are applied to every connected receipt, and the connection is disposed when the using
        /// block ends.
        /// </summary>
        public async Task Handle(WorkflowRejectedEvent notification, CancellationToken cancellationToken)
        {
            var workflow = notification.Workflow;
            // Runs only when the rejected workflow is a receipt, has gone back to unsubmitted and
            // has connected audits; other rejections leave connections alone.
            if (workflow.ConnectedAuditIds?.Length > 0 && workflow.Status.IsUnSubmitted() && workflow.AuditType.IsReceiptType()) //回执驳回，取消关联
            {
                using (var conn = _db.GetConnection())
                {
                    // All connected receipts are loaded in one query with a Postgres ANY array
                    // match. Ids that no longer exist are just missing from the result, so only
                    // the rows found are processed and saved.
                    var receipts = await conn.Where<AuditInfo>("id=ANY(@AuditIds)", new { AuditIds = workflow.ConnectedAuditIds }).QueryAsync();
                    foreach (var receipt in receipts)
                    {
                        // Data and flow are cloned so each receipt gets its own copy and later
                        // changes to one do not reach the others.
                        receipt.Data.ReceiptData = workflow.Data.ReceiptData.Clone();
                        receipt.Data.AuditData = workflow.Data.AuditData.Clone();
                        receipt.Flow = workflow.Flow.Clone();
                        // Reject, then Reset, then Receive must keep this order; the workflow's
                        // modified time must be set or Value throws.
                        receipt.Reject(notification.UserId, workflow.ModifiedOn.Value);
                        receipt.Reset(notification.UserId, workflow.ModifiedOn.Value);
                        receipt.Receive(notification.UserId, workflow.ModifiedOn.Value);
                        _actor.Send(
                            new SendConnectTodoCommand
                            {
                                Workflow = receipt,
                                CurrentProcessUserId = notification.UserId,
                                FromType = TodoFromType.Reject,
                                DisableRejectOASend = notification.DisableRejectOASend,
                                Remark = notification.Remark
                            });
                        // The connected receipt is marked with Received status in the event so
                        // listeners treat it as received again.
                        var evt = new ProjectReceiptRejectedEvent
                        {
                            ProjectPuid = receipt.DataKey,
                            UserId = receipt.ResponsiblePerson,
                            Status = ProjectStatus.Received
                        };
                        // The log pairs the project puid with the receipt's audit id, so one line
                        // identifies which connected receipt was reopened.
                        _logger.LogInformation("发送关联回执接收事件 {puid}-{auditid}", receipt.DataKey, receipt.Id);
                        _actor.Send(new SendEventNotifyCommand(evt));
                    }
                    // Receipts are saved once after all notices; an empty result set still runs
                    // this update with no rows.
                    await conn.UpdateAsync(receipts);
                }
            }
        }
    }

    /// <summary>
    /// 项目新增或调整驳回后，逻辑处理
    /// </summary>
    public class NotifyProjectDropOnRejectedHandler : INotificationHandler<WorkflowRejectedEvent>
    {
        readonly IActorService _actor;
        readonly ILogger<NotifyProjectDropOnRejectedHandler> _logger;

        public NotifyProjectDropOnRejectedHandler(IActorService actor, ILogger<NotifyProjectDropOnRejectedHandler> logger)
        {
            _actor = actor;
            _logger = logger;
        }

        /// <summary>
        /// Only issue and change audits send a drop event. The puids come from
        /// GetAddedProjectPuids, and the rejecting user and the audit id travel with them so
        /// listeners can tie the drop to this approval.
        /// </summary>
        void NotifyProjectDrop(AuditInfo workflow, string userId)
        {
            //删除新增审批流程的临时项目
            if (workflow.AuditType is AuditType.ProjectIssue or AuditType.ProjectChange)
            {
                var evt = new DropProjectsEvent
                {
                    ProjectPuids = workflow.GetAddedProjectPuids(),
                    AuditType = workflow.AuditType,
                    UserId = userId,
                    AuditId = workflow.Id
                };
                _logger.LogInformation("发布项目{type}驳回通知: {@event}", workflow.AuditType.GetDescription(), evt);
                _actor.Send(new SendEventNotifyCommand(evt));
            }
        }

        /// <summary>
        /// The work is a synchronous queued send, so a completed task is returned rather than
        /// awaiting anything.
        /// </summary>
        public Task Handle(WorkflowRejectedEvent notification, CancellationToken cancellationToken)
        {
            //非部分驳回才处理
            if (!notification.IsPartialReject)
            {
                NotifyProjectDrop(notification.Workflow, notification.UserId);
            }

            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// 回执驳回后逻辑处理
    /// </summary>
    public class NotifyProjectReceiptOnRejectedHandler : INotificationHandler<WorkflowRejectedEvent>
    {
        readonly IActorService _actor;
        readonly ILogger<NotifyProjectReceiptOnRejectedHandler> _logger;

        public NotifyProjectReceiptOnRejectedHandler(IActorService actor, ILogger<NotifyProjectReceiptOnRejectedHandler> logger)
        {
            _actor = actor;
            _logger = logger;
        }

        /// <summary>
        /// This event sets no Status and carries the rejecting user. The connected-receipt path
        /// instead sets Received and uses each receipt's responsible person, so listeners can tell
        /// the two apart.
        /// </summary>
        void NotifyProjectReceiptRejected(AuditInfo workflow, string userId)
        {
            if (workflow.AuditType.IsReceiptType())
            {
                var evt = new ProjectReceiptRejectedEvent
                {
                    ProjectPuid = workflow.DataKey,
                    UserId = userId
                };
                _logger.LogInformation("发布项目回执 {id} 驳回通知: {@event}", workflow.DataKey, evt);
                _actor.Send(new SendEventNotifyCommand(evt));
            }
        }

        /// <summary>
        /// This handler skips partial rejections in the same way as the drop handler, so a partial
        /// reject sends neither the drop event nor this receipt event.
        /// </summary>
        public Task Handle(WorkflowRejectedEvent notification, CancellationToken cancellationToken)
        {
            //非部分驳回才处理
            if (!notification.IsPartialReject)
            {
                NotifyProjectReceiptRejected(notification.Workflow, notification.UserId);
            }

            return Task.CompletedTask;
        }
    }
}
