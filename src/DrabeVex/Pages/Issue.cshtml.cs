/*
 * Shows one workflow for the current user, picked by the id from the route or query string.
 * OnGetAsync sends GetWorkflowInfoQuery with that id and the current user. The computed properties
 * then read the loaded WorkflowInfo to decide what the view may show or offer.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    public class ProjectIssueModel : BasePageModel
    {
        [BindProperty(SupportsGet = true, Name = "id")]
        public string Id { get; set; }

        public AuditModel WorkflowInfo { get; set; }

        /// <summary>
        /// Passes IsSystemAdmin as a deferred check into IsCanTransfer. When no workflow was
        /// loaded, the result is false.
        /// </summary>
        public bool IsCanTransfer => WorkflowInfo?.IsCanTransfer(() => IsSystemAdmin) ?? false;

        public bool IsCanCurrentApprovalTransfer
        {
            get
            {
                // True only for a system admin viewing a workflow still in Reviewing status that
                // is not deleted; every other case falls through to false.
                if (IsSystemAdmin && WorkflowInfo?.Status == AuditStatus.Reviewing)
                {
                    return !WorkflowInfo.IsDeleted;
                }

                return false;
            }
        }

        public async Task OnGetAsync()
        {
            WorkflowInfo = await Mediator.Send(new GetWorkflowInfoQuery {
                 Id = Id,
                 CurrentUserId = CurrentUserId,
             });
        }

        public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments();

        /// <summary>
        /// True when either the Items or the OrgItems list of the copy info has an entry. A null
        /// anywhere along the chain counts as empty.
        /// </summary>
        public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() ?? false)
            || (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() ?? false);
    }
}
