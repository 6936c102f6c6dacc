/*
 * Describes one approver on a workflow step: account, name, remark, processing time and status,
 * plus chat state and a flag that blocks removal. Each member carries a Description attribute as
 * its display label.
 */
using System;
using System.ComponentModel;

namespace DrabeVex.Domain
{
    /// 审批人信息
    public class HandlerPerson
    {
        [Description("审批人账号")]
        public string UserId { get; set; }

        [Description("审批人姓名")]
        public string Name { get; set; }

        [Description("审批意见")]
        public string Remark { get; set; }

        [Description("审批时间")]
        public DateTime? ProcessedOn { get; set; }

        /// <see cref="WorkflowStepStatus" />
        [Description("审批状态")]
        public WorkflowStepStatus Status { get; set; }

        [Description("是否处于沟通")]
        public bool IsChatting { get; set; }

        [Description("沟通聊天室 ID")]
        public string ChattingRoomId { get; set; }

        [Description("是否不可删除")]
        public bool DisableDelete { get; set; }

        /// <summary>
        /// Any Status other than WorkflowStepStatus.Pending counts as audited, whatever that other
        /// value is.
        /// </summary>
        [Description("是否已审批")]
        public bool HasAudited() => Status is not WorkflowStepStatus.Pending;
    }
}
