using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// 待阅/待办来源
    /// </summary>
    public enum TodoFromType
    {
        /// <summary>
        /// 默认
        /// </summary>
        [Description("默认")]
        None = 0,

        /// <summary>
        /// 审批转办
        /// </summary>
        [Description("审批转办")]
        AuditTransfer = 10,

        /// <summary>
        /// 流程转办
        /// </summary>
        [Description("流程转办")]
        WorkflowTransfer = 11,

        /// <summary>
        /// 沟通
        /// </summary>
        [Description("沟通")]
        FlowChat = 20,

        /// <summary>
        /// 驳回
        /// </summary>
        [Description("驳回")]
        Reject = 30,

        /// <summary>
        /// 撤回
        /// </summary>
        [Description("撤回")]
        Recall = 40,

        /// <summary>
        /// 调度
        /// </summary>
        [Description("调度")]
        Schedule = 50
    }
}
