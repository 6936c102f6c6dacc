/*
 * Actions on an OA item: pass 0, reject 10, transfer 20, and starting, cancelling and replying to
 * a chat at 30 to 50.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum OAOperationType
    {
        [Description("通过")]
        Ok = 0,

        [Description("驳回")]
        Reject = 10,

        [Description("转办")]
        Transfer = 20,

        [Description("沟通")]
        Chat = 30,

        [Description("取消沟通")]
        CancelChat = 40,

        [Description("回复沟通")]
        ReplyChat = 50,
    }
}
