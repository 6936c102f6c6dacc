/*
 * Read-only view model for an issue approval page. It wraps the workflow's AuditModel, the current
 * user id and the admin flag. Id and HasCopyInfos use null-propagation, so a missing workflow
 * gives a null Id and no copy recipients.
 */
using System.Linq;
using DrabeVex.Domain;
using DrabeVex.Infrastructure;

namespace DrabeVex.Models;

public class WorkflowApproveIssueViewModel
{
    public WorkflowApproveIssueViewModel(AuditModel workflowInfo, string currentUserId, bool isAdmin)
    {
        WorkflowInfo = workflowInfo;
        CurrentUserId = currentUserId;
        IsSystemAdmin = isAdmin;
    }

    public string Id => WorkflowInfo?.Id;

    public AuditModel WorkflowInfo { get; }

    public string CurrentUserId { get; }

    public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() ?? false) ||
                                (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() ?? false);

    /// <summary>
    /// This model passes true to HasFlowAttachments, while the receipt and schedule models pass
    /// false.
    /// </summary>
    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments(true);
    public bool IsSystemAdmin { get; }
}
