/*
 * View model for a receipt approval page, built from an AuditModel, the current user id and an
 * admin flag. When receipt data or projects are absent, ReceiptData and Project return new empty
 * instances, so pages can read their members without null checks. ReceiptTypeMsg turns the
 * receipt's completion type into a display label.
 */
using System.Linq;
using DrabeVex.Domain;
using DrabeVex.Infrastructure;

namespace DrabeVex.Models;

public class WorkflowApproveReceiptViewModel
{
    public WorkflowApproveReceiptViewModel(AuditModel workflowInfo, string currentUserId, bool isAdmin)
    {
        WorkflowInfo = workflowInfo;
        CurrentUserId = currentUserId;
        IsSystemAdmin = isAdmin;
    }

    public string Id => WorkflowInfo?.Id;

    public AuditModel WorkflowInfo { get; }

    public string CurrentUserId { get; }

    public string ReceiptTypeMsg
    {
        get
        {
            // Completed and Cancelled map to fixed labels. Delayed appends the delay end date
            // formatted as yyyy-MM-dd, for example "申请延期至 " followed by the date. Any other value
            // gives an empty string.
            switch (ReceiptData.CompleteType)
            {
                case ReceiptCompleteType.Completed:
                    return "申请完成";
                case ReceiptCompleteType.Delayed:
                    return "申请延期至 " + ReceiptData.DelayEndTime.ToDateString("yyyy-MM-dd");
                case ReceiptCompleteType.Cancelled:
                    return "申请取消";
                default:
                    return string.Empty;
            }
        }
    }

    public WorkflowReceiptData ReceiptData => WorkflowInfo?.Data?.ReceiptData ?? new WorkflowReceiptData();

    /// <summary>
    /// Only the first project in the audit data is used.
    /// </summary>
    public WorkflowProjectModel Project =>
        WorkflowInfo?.Data?.Projects?.FirstOrDefault() ?? new WorkflowProjectModel();

    /// <summary>
    /// Names are joined with a full-width comma.
    /// </summary>
    public string OtherPersonLiableNamesStr => Project?.OtherPersonLiableNames.Join("，");

    public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() ?? false) ||
                                (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() ?? false);

    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments(false);
    public bool IsSystemAdmin { get; }

    public bool HasConnectedAudits
    {
        get
        {
            var ss = WorkflowInfo.ConnectedAuditIds;
            // This property pattern is true only for a non-null array holding at least one id.
            return ss is { Length: > 0 };
        }
    }
}
