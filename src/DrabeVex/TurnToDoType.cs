/*
 * What a turn-to-do came from: receipt, summary, reminder or workflow.
 */
namespace DrabeVex
{
    public enum TurnToDoType
    {
        Receipt = 10,
        Summary = 20,
        Remind = 30,
        Workflow = 40
    }
}
