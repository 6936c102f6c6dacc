/*
 * Wraps a receipt workflow's AuditModel with the viewing user's id and an admin flag, exposing the
 * first project, a message for the requested completion type and display flags. Most getters use
 * null-conditional chains, so a missing WorkflowInfo or Data gives null, false or an empty model;
 * ReceiptTypeMsg, HasFlowAttachments and HasConnectedAudits need WorkflowInfo set.
 */
using DrabeVex.Domain;

namespace DrabeVex.Models;

public class ProjectReceiptViewModel
{
    /// <summary>
    /// The only assignment of the get-only values; IsCanChangeProjectViewer stays false until a
    /// caller sets it.
    /// </summary>
    public ProjectReceiptViewModel(AuditModel workflowInfo, string currentUserId, bool isAdmin)
    {
        this.WorkflowInfo = workflowInfo;
        this.CurrentUserId = currentUserId;
        this.IsSystemAdmin = isAdmin;
    }

    public string Id => this.WorkflowInfo?.Id;

    public AuditModel WorkflowInfo { get; }

    public string CurrentUserId { get; }

    public bool IsCanChangeProjectViewer { get; set; }

    public bool IsDetail => this.WorkflowInfo?.Actions.IsDetail ?? false;

    public string ReceiptTypeMsg
    {
        get
        {
            // Data must be non-null here; a missing ReceiptData makes the switch value null, which
            // hits default and returns an empty string.
            switch (this.WorkflowInfo.Data.ReceiptData?.CompleteType)
            {
                case ReceiptCompleteType.Cancelled:
                    return "申请取消";
                case ReceiptCompleteType.Delayed:
                    return "申请延期至 " + DateTimeExtension.ToDateString(this.WorkflowInfo.Data.ReceiptData.DelayEndTime, "yyyy-MM-dd");
                case ReceiptCompleteType.Completed:
                    return "申请完成";
                default:
                    return string.Empty;
            }
        }
    }

    public WorkflowProjectModel Project
    {
        get
        {
            WorkflowProjectModel project;
            // A null WorkflowInfo or Data, or no first project, yields a new empty model, so
            // callers never receive null.
            return ((project = this.WorkflowInfo?.Data?.Projects.FirstOrDefault())
                != null)
                ? project
                : new WorkflowProjectModel();
        }
    }

    public string OtherPersonLiableNamesStr => this.Project?.OtherPersonLiableNames.Join("，");

    public bool HasFlowAttachments => this.WorkflowInfo.HasFlowAttachments();

    public bool IsSystemAdmin { get; }

    public bool HasCopyInfos
    {
        get
        {
            // Org items are checked only when person items are absent or empty, e.g. zero person
            // items and two org items gives true.
            var hasPersonItemsAttachments = this.WorkflowInfo?.Data?.CopyInfos?.Items?.Any() == true;

            if (!hasPersonItemsAttachments)
            {
                return this.WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() == true;
            }

            return hasPersonItemsAttachments;
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. The value is true when connected ids exist, or when the
    /// record is connected and in Reviewing or Approved status.
    /// </summary>
    public bool HasConnectedAudits => this.WorkflowInfo.ConnectedAuditIds != null
        && this.WorkflowInfo.ConnectedAuditIds.Length > 0
        || (this.WorkflowInfo.IsConnected
        && (this.WorkflowInfo.Status == AuditStatus.Reviewing
        || this.WorkflowInfo.Status == AuditStatus.Approved));

    public bool HasApprovedReceipt => this.WorkflowInfo?.Data?.ReceiptData?.ApprovedReceipt.IsNotNullAndWhiteSpace() == true;
}
