/*
 * Links one audit to a set of other audits, and unlinks it again. Linking stores the target ids on
 * the source audit, points each target's ConnectReceiptId back at the source, and hides the
 * targets' current pending tasks by clearing is_latest. Unlinking clears both sides of the link
 * and shows a hidden task again. One handler serves both requests. Linking always unlinks first,
 * so a new list replaces the old one rather than merging with it.
 */
using System.Linq;
using Dapper.Smoothie;
using NodaTime;
using MediatR;
using DrabeVex.Database;
using DrabeVex.Data;
using DrabeVex.Domain;
using NodaTime.Text;
using Dapper;

namespace DrabeVex.Application.Commands;

public class ConnectReceiptCommand : IRequest
{
    public string? UserId { get; set; }
    public string AuditId { get; set; } = null!;
    
    /// <summary>
    /// 回执类型
    /// </summary>
    public ReceiptCompleteType Type { get; set; }
    
    /// <summary>
    /// 延期结束日期 ISO
    /// </summary>
    public LocalDate? DelayEndTime { get; set; }
    
    /// <summary>
    /// 绑定的需要补回执的工作流 ID
    /// </summary>
    /// <remarks>
    /// 非普通审批类型绑定回执时，如果存在回执的审批单并未销假，那么除了解绑回执的审批单外，还需要处理其他因为回执被挂起的流程，所以需要这个参数
    /// 
    /// 主要处理场景：跨 PROJECT 绑定式回执
    /// 
    /// 比如迟到补回执 A PROJECT 1，处于审批中状态（当前环节为回执人/转审人处理），但是这个回执同时绑定了 A PROJECT 2
    /// 
    /// 那么这个回执保存后，应当自动补齐处于审核中的 A PROJECT 2 的回执
    /// </remarks>
    public string[] ConnectedAuditIds { get; set; } = System.Array.Empty<string>();
}

public class CancelConnectCommand : IRequest
{
    public string UserId { get; set; }
    public string AuditId { get; set; }
}

public class ConnectReceiptHandler : IRequestHandler<ConnectReceiptCommand>,IRequestHandler<CancelConnectCommand>
{
    private readonly IDbContext _db;

    public ConnectReceiptHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task Handle(ConnectReceiptCommand request, CancellationToken cancellationToken)
    {
        var auditId = request.AuditId;
        using var conn = _db.GetConnection();
        var current = await conn.GetAsync<AuditInfo>(auditId);
        // Null becomes an empty array and duplicates are dropped, so ["A","A","B"] is stored as
        // ["A","B"].
        var target_audit_ids = (request.ConnectedAuditIds ?? System.Array.Empty<string>()).Distinct().ToArray();
        await CancelConnectAsync(auditId);
        // An empty list stops here after the old links were cleared, so sending no ids acts as a
        // plain unlink.
        if (target_audit_ids.Length == 0)
        {
            return;
        }

        await conn.Where<AuditInfo>(ai => ai.Id == auditId)
            .Set(ai => ai.ConnectedAuditIds, target_audit_ids)
            .UpdateAsync();

        await conn.Where<AuditInfo>("id=ANY(@AuditIds)", new { AuditIds = target_audit_ids })
            .Set(ai => ai.ConnectReceiptId, auditId)
            .UpdateAsync();

        // Only pending tasks that are still latest and not deleted are hidden. CancelConnectAsync
        // later picks the newest hidden task to show again.
        await conn.ExecuteAsync(
            "update task_info set is_latest=false where audit_id=ANY(@AuditIds) and status=0 and is_latest=true and is_deleted=false",
            new { AuditIds = target_audit_ids });
    }

    public async Task Handle(CancelConnectCommand request, CancellationToken cancellationToken)
    {
        await CancelConnectAsync(request.AuditId);
    }

    private async Task CancelConnectAsync(string auditId)
    {
        using var conn = _db.GetConnection();
        var audit = await conn.GetAsync<AuditInfo>(auditId);
        var target_audit_ids = audit.ConnectedAuditIds;
        // An empty stored list means there is nothing linked to undo.
        if (target_audit_ids?.Any() == false)
        {
            return;
        }

        await conn.Where<AuditInfo>(ai => ai.Id == auditId).Set(ai => ai.ConnectedAuditIds, Array.Empty<string>())
            .UpdateAsync();

        await conn.Where<AuditInfo>(ai => ai.ConnectReceiptId == auditId).Set(ai => ai.ConnectReceiptId, null)
            .UpdateAsync();

        // Collects every pending, non-deleted, hidden task of the formerly linked audits. The
        // query does not check why a task was hidden, so tasks hidden for other reasons are
        // included too.
        var tasks = await conn.Where<TaskInfo>(ti => !ti.IsDeleted)
            .And(t => t.Status == TaskInfoStatus.Pending)
            .And(t => t.IsLatest == false)
            .And("audit_id=ANY(@AuditIds)", new { AuditIds = target_audit_ids })
            .QueryAsync();

        // Keeps one task per audit and creator. For audit A with tasks by u1 created at 09:00 and
        // 10:00, only the 10:00 task becomes latest again.
        var todos = tasks
            .GroupBy(t => t.AuditId + "_" + t.CreatedBy)
            .Select(item =>
            {
                var todoInfo = item.OrderByDescending(t => t.CreatedOn).First();
                todoInfo.IsLatest = true;
                return todoInfo;
            });

        await conn.UpdateAsync(todos);
    }
}
