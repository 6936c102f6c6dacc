/*
 * Traffic-light display state: green for completed (10), green with a mark for completed late
 * (11), blank for normal, yellow for delayed and red for uncompleted.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum ProjectShowStatus
    {
        /// <summary>
        /// 绿1
        /// </summary>
        [Description("绿灯")]
        Completed = 10,

        [Description("绿灯!")]
        DelayCompleted = 11,

        /// <summary>
        /// The empty description means Normal shows no light label.
        /// </summary>
        [Description("")]
        Normal = 20,

        /// <summary>
        /// 黄
        /// </summary>
        [Description("黄灯")]
        Delay = 30,

        /// <summary>
        /// 红
        /// </summary>
        [Description("红灯")]
        UnCompleted = 40
    }
}
