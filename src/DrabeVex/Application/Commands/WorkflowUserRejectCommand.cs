/*
 * Reject request on a loaded AuditInfo, carrying a remark, flow steps, form data, attachments, the
 * target step index, an optional creation time and the acting user. It also has flags for a
 * system-initiated reject, with that step's name, and for suppressing the OA to-do sent on reject.
 */
using DrabeVex.Data;
using DrabeVex.Domain;

using MediatR;

using System;
using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class WorkflowUserRejectCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }

        public string Remark { get; set; }


        [Description("工作流数据")]
        public WorkflowSteps Flow { get; set; }


        [Description("审批数据")]
        public WorkflowData Data { get; set; }


        [Description("附件数据")]
        public WorkflowAttachmentData Attachments { get; set; }


        /// <summary>
        /// 是否系统驳回
        /// </summary>
        public bool SystemReject { get; set; }


        /// <summary>
        /// 系统驳回节点名称
        /// </summary>
        public string SystemRejectStepName { get; set; }


        /// <summary>
        /// 禁止驳回 OA 代办
        /// </summary>
        public bool DisableRejectOASend { get; set; }

        public bool IsFromMobile { get; set; }


        /// <summary>
        /// 驳回到
        /// </summary>
        /// <value>
        /// 0: 驳回到开始节点. 减一：驳回到上一步（默认） index: 驳回到指定 ...
        /// </value>
        [Description("驳回到节点索引")]
        public int RejectToStep { get; set; }

        public string UserId { get; set; }

        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// True only for 0. Because RejectToStep is an int, a command built without setting it
        /// reports a reject to the start node.
        /// </summary>
        public bool IsRejectToStart => RejectToStep == 0;

        /// <summary>
        /// 老的 commandHandler强制依赖这个,为了方便个 ps:Reject
        /// </summary>
        private string _currentUser;
        /// <summary>
        /// Returns UserId while no other person has been assigned; setting it back to null restores
        /// that fallback.
        /// </summary>
        public string CurrentProcessPersonId { get => _currentUser ?? UserId; set => _currentUser = value; }
    }
}
