/*
 * Approval request on an already loaded AuditInfo for a user. The constructor requires the
 * workflow and user id, and IsFromMobile is false unless passed.
 */
using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    public class WorkflowApproveCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// 是否从移动端操作的.
        /// </summary>
        public bool IsFromMobile { get; set; }

        public WorkflowApproveCommand(AuditInfo workflow, string userId, bool isFromMobile = false)
        {
            Workflow = workflow;
            UserId = userId;
            IsFromMobile = isFromMobile;
        }
    }
}
