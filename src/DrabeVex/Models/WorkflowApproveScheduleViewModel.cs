/*
 * View model for a schedule approval page. Like the receipt model, it wraps the audit with the
 * user id and admin flag. It also holds a separate AuditModel for the project's receipt workflow
 * and exposes the schedule info. Schedule, receipt data and the first project fall back to new
 * empty instances when missing.
 */
using System.Linq;
using DrabeVex.Domain;
using DrabeVex.Infrastructure;

namespace DrabeVex.Models;

public class WorkflowApproveScheduleViewModel
{
    public WorkflowApproveScheduleViewModel(AuditModel workflowInfo,
        string currentUserId,
        bool isAdmin,
        AuditModel projectReceiptWorkflowInfo)
    {
        WorkflowInfo = workflowInfo;
        CurrentUserId = currentUserId;
        IsSystemAdmin = isAdmin;
        ProjectReceiptWorkflowInfo = projectReceiptWorkflowInfo;
    }

    public string Id => WorkflowInfo?.Id;

    public AuditModel WorkflowInfo { get; }

    public AuditModel ProjectReceiptWorkflowInfo { get; }

    public string CurrentUserId { get; }

    public ScheduleInfo Schedule => WorkflowInfo?.Data?.ScheduleInfo ?? new ScheduleInfo();

    /// <summary>
    /// This is false when WorkflowInfo is null.
    /// </summary>
    public bool IsDetail => WorkflowInfo?.Actions.IsDetail ?? false;

    public WorkflowReceiptData ReceiptData => WorkflowInfo?.Data?.ReceiptData ?? new WorkflowReceiptData();

    public WorkflowProjectModel Project =>
        WorkflowInfo?.Data?.Projects?.FirstOrDefault() ?? new WorkflowProjectModel();

    public string OtherPersonLiableNamesStr => Project?.OtherPersonLiableNames.Join("，");

    /// <summary>
    /// This is true if either personal or organization copy recipients exist.
    /// </summary>
    public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() ?? false) ||
                                (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() ?? false);

    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments(false);
    public bool IsSystemAdmin { get; }

    public bool HasConnectedAudits
    {
        get
        {
            var ss = WorkflowInfo.ConnectedAuditIds;
            // This is true only for a non-null array with at least one connected audit id.
            return ss is { Length: > 0 };
        }
    }
}
