/*
 * Loads a workflow record for the id bound from the request on GET and exposes yes/no flags
 * derived from it for the page. Every flag reads WorkflowInfo, so they are meaningful only after
 * OnGetAsync has filled it.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages;

public class ProjectChangeModel : BasePageModel
{
    [BindProperty(SupportsGet = true, Name = "id")]
    public string Id { get; set; }
    public AuditModel WorkflowInfo { get; set; }

    public bool IsCanTransfer => WorkflowInfo?.IsCanTransfer(() => IsSystemAdmin) ?? false;
    /// <summary>
    /// True only for a system admin whose workflow is in Reviewing status and not deleted; a null
    /// WorkflowInfo gives false.
    /// </summary>
    public bool IsCanCurrentApprovalTransfer
    {
        get
        {
            if (IsSystemAdmin)
            {
                if (WorkflowInfo?.Status == AuditStatus.Reviewing)
                    return !WorkflowInfo.IsDeleted;
            }
            return false;
        }
    }

    public async Task OnGetAsync()
    {
        var info = await Mediator.Send(new GetWorkflowInfoQuery { Id = this.Id, CurrentUserId = CurrentUserId });
        this.WorkflowInfo = info;
    }

    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments();

    public bool HasCopyInfos => WorkflowInfo?.Data?.CopyInfos?.Items?.Any() == true || WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() == true;

}
