/*
 * Read-only view state for a project issue workflow page, holding an optional audit record, the
 * current user id and an admin flag, with the other members derived from the record.
 */
using DrabeVex.Domain;
using System.Linq;

namespace DrabeVex.Models;

public class ProjectIssueViewModel
{
    public ProjectIssueViewModel(AuditModel? workflowInfo, string? currentUserId, bool isAdmin)
    {
        WorkflowInfo = workflowInfo;
        CurrentUserId = currentUserId;
        IsSystemAdmin = isAdmin;
    }

    public string? Id => WorkflowInfo?.Id;

    public AuditModel? WorkflowInfo { get; }
    public string? CurrentUserId { get; }
    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments(true);

    /// <summary>
    /// 是否系统管理员
    /// </summary>
    public bool IsSystemAdmin { get; }

    /// <summary>
    /// 是否有抄送信息
    /// </summary>
    public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() is true) ||
                                (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() is true);
}
