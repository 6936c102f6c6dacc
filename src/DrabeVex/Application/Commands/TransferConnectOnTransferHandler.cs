/*
 * When a receipt-type workflow that is unsubmitted and connected is transferred, its connection is
 * undone. If it has its own connected audit ids, a CancelConnectCommand is queued through the
 * actor service; otherwise its id is removed from the ConnectedAuditIds of the audit named by
 * ConnectReceiptId, its ConnectReceiptId is cleared, and both are saved.
 */
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;
using System.Linq;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 转办关联
    /// </summary>
    public class TransferConnectOnTransferHandler : INotificationHandler<WorkflowTransferedEvent>
    {
        readonly IActorService _actor;
        readonly IDbContext _db;

        public TransferConnectOnTransferHandler(IActorService actor, IDbContext db)
        {
            _actor = actor;
            _db = db;
        }

        public async Task Handle(WorkflowTransferedEvent notification, CancellationToken cancellationToken)
        {
            var workflow = notification.Workflow;
            if (workflow.AuditType.IsReceiptType() && workflow.Status.IsUnSubmitted() && workflow.IsConnected)
            {
                using (var conn = _db.GetConnection())
                {
                    // Null and empty id lists both count as having no connections.
                    var hasConnections = workflow.ConnectedAuditIds?.Any() == true;
                    //有关联销毁，否则从项目信息中去掉回执id信息
                    if (hasConnections)
                        _actor.Send(new CancelConnectCommand { AuditId = workflow.Id, UserId = notification.UserId });
                    else
                    {
                        //从项目信息中去掉回执id信息
                        var project = await conn.GetAsync<AuditInfo>(workflow.ConnectReceiptId);
                        // Every copy of this workflow's id is dropped; the audit must be found and
                        // its ConnectedAuditIds must be non-null for this line to run.
                        project.ConnectedAuditIds = project.ConnectedAuditIds.Where(id => id != workflow.Id).ToArray();
                        await conn.UpdateAsync(project);
                        workflow.ConnectReceiptId = null;
                        await conn.UpdateAsync(workflow);
                    }
                }
            }
        }
    }
}
