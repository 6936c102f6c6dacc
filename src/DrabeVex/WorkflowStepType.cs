/*
 * Marks a step as a middle (0), start (1) or end (2) node.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum WorkflowStepType
    {
        [Description("中间节点")]
        Normal = 0,

        [Description("开始节点")]
        Start = 1,

        [Description("结束节点")]
        End = 2
    }
}
