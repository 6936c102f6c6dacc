/*
 * Wraps a schedule workflow's AuditModel, the viewing user's id, an admin flag and a related
 * receipt workflow, exposing the first project, the schedule data and display flags. Unlike the
 * receipt view model, the approved receipt is read from ScheduleInfo, and HasConnectedAudits
 * checks only the connected id list.
 */
using DrabeVex.Domain;

namespace DrabeVex.Models;

public class ProjectScheduleViewModel
{
    public ProjectScheduleViewModel(AuditModel workflowInfo, string currentUserId, bool isAdmin, AuditModel projectReceiptWorkflowInfo)
    {
        this.WorkflowInfo = workflowInfo;
        this.CurrentUserId = currentUserId;
        this.IsSystemAdmin = isAdmin;
        this.ProjectReceiptWorkflowInfo = projectReceiptWorkflowInfo;
    }

    public string Id => this.WorkflowInfo?.Id;

    public AuditModel WorkflowInfo { get; }

    public AuditModel ProjectReceiptWorkflowInfo { get; }

    public string CurrentUserId { get; }

    public bool IsDetail => this.WorkflowInfo?.Actions.IsDetail ?? false;

    /// <summary>
    /// Falls back to a new ScheduleInfo, so HasApprovedReceipt can read ApprovedReceipt without a
    /// null check on the schedule.
    /// </summary>
    public ScheduleInfo Schedule => this.WorkflowInfo?.Data?.ScheduleInfo ?? new ScheduleInfo();

    public WorkflowProjectModel Project
    {
        get
        {
            WorkflowProjectModel project;
            // Yields a fresh empty model when no first project is found, so views need not check
            // for null.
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
            var hasPersonItemsAttachments = this.WorkflowInfo?.Data?.CopyInfos?.Items?.Any() == true;

            if (!hasPersonItemsAttachments)
            {
                return this.WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() == true;
            }

            return hasPersonItemsAttachments;
        }
    }

    public bool HasConnectedAudits => this.WorkflowInfo.ConnectedAuditIds != null
        && this.WorkflowInfo.ConnectedAuditIds.Length > 0;

    public bool HasApprovedReceipt => this.Schedule.ApprovedReceipt.IsNotNullAndWhiteSpace() == true;
}
