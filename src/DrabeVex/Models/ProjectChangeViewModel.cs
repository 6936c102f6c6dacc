/*
 * Read-only view state for a project change workflow page, built from an optional audit record,
 * the current user id and an admin flag. Id, the attachment check and the copy-info check are all
 * derived from that record.
 */
using DrabeVex.Domain;
using System.Linq;

namespace DrabeVex.Models;

public class ProjectChangeViewModel
{
    public ProjectChangeViewModel(AuditModel? workflowInfo, string? currentUserId, bool isAdmin)
    {
        WorkflowInfo = workflowInfo;
        CurrentUserId = currentUserId;
        IsSystemAdmin = isAdmin;
    }

    public string? Id => WorkflowInfo?.Id;

    public AuditModel? WorkflowInfo { get; }
    public string? CurrentUserId { get; }
    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments(true);

    public bool IsSystemAdmin { get; }

    public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() is true) ||
                                (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() is true);

    public string DefaultReturnUrl
    {
        get
        {
            // Reviewing and Approved each pick their own list; any other status, or a null
            // WorkflowInfo, falls back to the unsent list.
            return WorkflowInfo?.Status switch
            {
                AuditStatus.Reviewing => "/works/project-change-sending",
                AuditStatus.Approved => "/works/project-change-sent",
                _ => "/works/project-change-unsent"
            };
        }
    }
}
