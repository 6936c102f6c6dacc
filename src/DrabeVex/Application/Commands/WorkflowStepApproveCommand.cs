/*
 * Step-level approval request on a loaded AuditInfo. The constructor requires the workflow and
 * user id, and IsFromMobile defaults to false.
 */
using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    public class WorkflowStepApproveCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// 是否从移动端操作的.
        /// </summary>
        public bool IsFromMobile { get; set; }

        public WorkflowStepApproveCommand(AuditInfo workflow, string userId, bool isFromMobile = false)
        {
            Workflow = workflow;
            UserId = userId;
            IsFromMobile = isFromMobile;
        }
    }
}
