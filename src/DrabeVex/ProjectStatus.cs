/*
 * Project lifecycle codes grouped by tens: creation and sending, project review, acceptance,
 * submission and receipt review, completion, then change codes from 100.
 */
namespace DrabeVex
{
    public enum ProjectStatus
    {
        Canceled = 0,
        Created = 10,

        Sent = 20,
        ProjectExamining = 30,
        ProjectPassed = 40,

        /// <summary>
        /// 已接受
        /// </summary>
        Received = 50,

        /// <summary>
        /// 转To-Do中
        /// </summary>
        TurnToDo = 51,
        /// <summary>
        /// 转To-Do中，已接受
        /// </summary>
        TurnToDoReceived = 52,

        /// <summary>
        /// DelayExaming 53 and CancelExaming 54 share the 50 band with Received and the two
        /// turn-to-do states.
        /// </summary>
        DelayExaming = 53,
        CancelExaming = 54,

        Submitted = 60,
        ReceiptExamining = 70,
        Completed = 80,

        Change = 100,
        Changing = 110,
        Changed = 120
    }
}
