/*
 * Shows the schedule of one workflow and, when its first project points to a receipt workflow,
 * loads that workflow as well. OnGetAsync fetches the main workflow, then the receipt workflow by
 * the first project's ReceiptWorkflowId, and finally sets IsCanTransfer once using
 * CanCurrentApprovalTransfer as the check. Most other properties read the loaded workflow and fall
 * back to new empty objects, so the view can read their fields without null checks.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    public class ProjectScheduleModel : BasePageModel
    {
        /// <summary>
        /// Used only to ask whether the current user holds the receipt turn power for the project.
        /// </summary>
        private readonly IHelperRepository _helper;

        public ProjectScheduleModel(IHelperRepository helper)
        {
            this._helper = helper;
        }

        [BindProperty(SupportsGet = true, Name = "id")]
        public string Id { get; set; }

        [BindProperty(SupportsGet = true, Name = "from")]
        public string From { get; set; }

        public AuditModel WorkflowInfo { get; set; }

        public AuditModel ProjectReceiptWorkflowInfo { get; set; }

        public bool IsCanTransfer { get; private set; }

        public async Task OnGetAsync()
        {
            WorkflowInfo = await Mediator.Send(new GetWorkflowInfoQuery {
                Id = Id,
                CurrentUserId = CurrentUserId,
            });
            var id = WorkflowInfo?.Data?.Projects?.FirstOrDefault()?.ReceiptWorkflowId;
            // A null or blank receipt id skips the second query and leaves
            // ProjectReceiptWorkflowInfo null.
            if (id.IsNotNullAndWhiteSpace())
            {
                ProjectReceiptWorkflowInfo = await Mediator.Send(new GetWorkflowInfoQuery
                {
                    Id = id,
                    CurrentUserId = CurrentUserId,
                });
            }
            // Runs after both loads, because the check it passes reads WorkflowInfo and Project.
            IsCanTransfer = WorkflowInfo?.IsCanTransfer(CanCurrentApprovalTransfer) ?? false;
        }

        public ScheduleInfo Schedule => WorkflowInfo?.Data?.ScheduleInfo ?? new ScheduleInfo();

        public bool IsDetail => WorkflowInfo?.Actions.IsDetail ?? false;

        public bool IsCanCurrentApprovalTransfer
        {
            get
            {
                if (IsSystemAdmin && WorkflowInfo?.Status == AuditStatus.Reviewing)
                {
                    return !WorkflowInfo.IsDeleted;
                }

                return false;
            }
        }

        public WorkflowReceiptData ReceiptData => WorkflowInfo?.Data?.ReceiptData ?? new WorkflowReceiptData();

        /// <summary>
        /// Gives the first project, or a new empty one built on each read when there is none.
        /// </summary>
        public WorkflowProjectModel Project => WorkflowInfo?.Data?.Projects?.FirstOrDefault() ?? new WorkflowProjectModel();

        /// <summary>
        /// Joins the other liable names with a full-width comma. The result is null when the name
        /// list itself is null.
        /// </summary>
        public string OtherPersonLiableNamesStr => Project?.OtherPersonLiableNames?.Join("，");
        public bool HasCopyInfos => (WorkflowInfo?.Data?.CopyInfos?.Items?.Any() ?? false)
            || (WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() ?? false);

        public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments();

        public bool HasConnectedAudits => WorkflowInfo?.ConnectedAuditIds?.Any() ?? false;


        /// <summary>
        /// Allows transfer only while the workflow is unsubmitted, and only for a system admin, the
        /// workflow's creator, or a user with receipt turn power for the project's Puid. The
        /// repository check waits on its task through Result and runs only when the first two tests
        /// fail.
        /// </summary>
        private bool CanCurrentApprovalTransfer()
        {
            if (IsSystemAdmin
                || CurrentUserId == WorkflowInfo.CreatedBy
                || _helper.HasProjectReceiptTurnPower(this.Project.Puid, this.CurrentUserId).Result)
            {
                return WorkflowInfo?.Status.IsUnSubmitted() ?? false;
            }

            return false;
        }
    }
}
