/*
 * Task item states: pending, processed and transferred at 0 to 20, and abandoned set to -1.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum TaskInfoStatus
    {
        [Description("待处理")]
        Pending = 0,

        [Description("已处理")]
        Processed = 10,

        [Description("已转办")]
        Transferred = 20,

        [Description("已废弃")]
        Abandoned = -1
    }
}
