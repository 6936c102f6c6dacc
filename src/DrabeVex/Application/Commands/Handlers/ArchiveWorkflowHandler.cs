/*
 * Archives an audit record by storing a copy of it under a new id, flagged as deleted. The record
 * comes from a clone of the one in the request, or is loaded by id. For receipt types, the copy is
 * linked to its archived parent and its first project is pointed at the new id. Each connected
 * child gets its own ArchiveWorkflowCommand through the actor service, and the copy's child list
 * is rewritten to the children's new ids. Approval history is then copied from the old key to the
 * new one before the insert.
 */
using MediatR;
using DrabeVex.Data;
using DrabeVex.Database;
using Dapper.Smoothie;
using DrabeVex.Models;
using Microsoft.Extensions.Logging;
using NorvoRix.Actors;

namespace DrabeVex.Application.Commands.Handlers
{
    /// <summary>
    /// 归档流程，暂时仅支持回执单
    /// </summary>
    public class ArchiveWorkflowHandler : IRequestHandler<ArchiveWorkflowCommand>
    {
        private readonly IDbContext _db;
        private readonly ILogger<ArchiveWorkflowHandler> _logger;
        private readonly INorvoRixActorService _actor;
        public ArchiveWorkflowHandler(IDbContext db, INorvoRixActorService actor, ILogger<ArchiveWorkflowHandler> logger)
        {
            _db = db;
            _logger = logger;
            _actor = actor;

        }
        public async Task Handle(ArchiveWorkflowCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            // The request's object is cloned so that changing Id and other fields below leaves the
            // caller's instance untouched; only without it is the record read by AuditId.
            var auditInfo = request.AuditInfo?.Clone() ?? await conn.GetAsync<AuditInfo>(request.AuditId);
            var oldKey = auditInfo.Id;
            // A parent archive passes NewAuditId for each child so that the child's stored key
            // matches the id already listed on the parent; otherwise a fresh ObjectId is used.
            var newKey = request.NewAuditId ?? ObjectId.NewId().ToString();
            auditInfo.Id = newKey;
            if (auditInfo.AuditType.IsReceiptType())
            {
                if (auditInfo.IsConnected && request.ConnectAuditId.IsNotNullAndWhiteSpace())
                {
                    // Set when this run archives a child: ConnectAuditId carries the parent's new
                    // archived id.
                    auditInfo.ConnectReceiptId = request.ConnectAuditId;
                }
                // Only the first project is updated, and First() requires at least one project.
                auditInfo.Data.Projects.First().ReceiptWorkflowId = auditInfo.Id;
                //处理子单据
                if (auditInfo.ConnectedAuditIds?.Any() == true)
                {
                    List<string> ids = new();
                    foreach (var s in auditInfo.ConnectedAuditIds)
                    {
                        // A child id "abc" becomes "abc_" plus a fresh ObjectId, and that same
                        // value is sent as the child's NewAuditId.
                        var newId = $"{s}_{ObjectId.NewId()}";
                        _logger.LogInformation("开始关联回执子任务 {id} 的归档", s);
                        // Sent without awaiting, so children are archived through the actor,
                        // separately from this insert.
                        _actor.Send(new ArchiveWorkflowCommand()
                        {
                            NewAuditId = newId,
                            AuditId = s,
                            ConnectAuditId = auditInfo.Id,
                            CurrentUserId = request.CurrentUserId
                        });
                        ids.Add(newId);
                    }
                    auditInfo.ConnectedAuditIds = ids.ToArray();
                }
            }
            _actor.Send(new CopyApprovalHistoryCommand(oldKey, auditInfo.Id, null));
            auditInfo.IsDeleted = true;
            _logger.LogInformation("完成流程 {title}({oldId}) 归档", auditInfo.Title, oldKey);
            // The copy is inserted as a new row under newKey; the row under oldKey is not changed
            // here.
            await conn.InsertAsync(auditInfo);
        }
    }
}
