/*
 * Turn-to-do states: turned out, received, submitted or recalled.
 */
namespace DrabeVex
{
    public enum TurnToDoStatus
    {
        TurnOut = 0,
        Received = 10,
        Submitted = 20,
        Recall = 30
    }
}
