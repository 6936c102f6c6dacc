/*
 * Workflow outcomes, from waiting (0) to approval, reject or overrule.
 */
namespace DrabeVex
{
    public enum WorkflowResult
    {
        Waiting = 0,
        Cancel = 10,
        Started = 20,
        Approval = 30,
        Reject = 40,
        Overrule = 50
    }
}
