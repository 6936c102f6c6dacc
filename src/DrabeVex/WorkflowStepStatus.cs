/*
 * Step states: pending 0, approved 10, rejected 20, and -1 for a recalled step.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum WorkflowStepStatus
    {
        [Description("待审批")]
        Pending = 0,

        [Description("通过")]
        Approval = 10,

        [Description("驳回")]
        Reject = 20,

        [Description("撤回")]
        Cancel = -1
    }
}
