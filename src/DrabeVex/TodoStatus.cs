using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// Values 0–2 describe the kind of item: no action, to-read or to-do. Values 10–20 are
    /// processing states, so the two groups must not overlap.
    /// </summary>
    public enum TodoStatus
    {
        /// <summary>
        /// 无需处理
        /// </summary>
        [Description("无需处理")]
        NoNeed = 0,

        /// <summary>
        /// 待阅
        /// </summary>
        [Description("待阅")]
        ToRead = 1,


        /// <summary>
        /// 待办
        /// </summary>
        [Description("待办")]
        ToDo = 2,

        /// <summary>
        /// 待接收
        /// </summary>
        [Description("待接收")]
        ToReceive = 10,

        /// <summary>
        /// 处理中
        /// </summary>
        [Description("处理中")]
        Processing = 11,

        /// <summary>
        /// 已完成
        /// </summary>
        [Description("已完成")]
        Done = 20
    }
}
