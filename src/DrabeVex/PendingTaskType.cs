/*
 * Kinds of pending task: receipt, summary or reminder, spaced by ten.
 */
namespace DrabeVex
{
    public enum PendingTaskType
    {
        Receipt = 10,
        Summary = 20,
        Remind = 30
    }
}
