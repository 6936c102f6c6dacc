/*
 * Pending task lifecycle codes, from 0 cancelled up to 40 done.
 */
namespace DrabeVex
{
    public enum PendingTaskStatus
    {
        Cancel = 0,
        Created = 10,
        Sent = 20,
        Doing = 30,
        Done = 40
    }
}
