/*
 * Actions recorded on a workflow: -1 abandon, 0 submit, the tens for approval, reject, transfer,
 * recall and chat, and the 100s for project receipt outcomes such as done, change, delay, cancel
 * and delete.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum WorkflowActionType
    {
        [Description("废弃")]
        Abandon = -1,

        [Description("提交")]
        Submit = 0,

        [Description("通过")]
        Approval = 10,

        /// <summary>
        /// ApprovalEndFlow has the same label, 通过 (pass), as Approval, so the description alone
        /// cannot tell them apart; the same holds for the two transfer codes.
        /// </summary>
        [Description("通过")]
        ApprovalEndFlow = 11,

        [Description("驳回")]
        Reject = 20,

        [Description("转办")]
        Transfer = 30,

        [Description("转办")]
        WorkflowTransfer = 31,

        [Description("撤回")]
        Recall = 40,

        [Description("沟通")]
        Chat = 50,

        [Description("回复沟通")]
        ReplyChat = 51,

        [Description("取消沟通")]
        CancelChat = 52,
        /// <summary>
        /// 项目回执相关
        /// </summary>
        [Description("完成")]
        Done = 100,

        [Description("变更")]
        Change = 101,

        [Description("延期")]
        Delay = 102,

        [Description("取消")]
        Cancel = 103,

        [Description("删除")]
        Delete = 104
    }
}
