/*
 * Request to copy approval history from an old workflow to a new one, with an optional extra delay
 * in milliseconds.
 */
using MediatR;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 拷贝审批历史记录命令
    /// </summary>
    public class CopyApprovalHistoryCommand : IRequest
    {
        /// <summary>
        /// 老工作流 Id
        /// </summary>
        public string OldWorkflowId { get; set; }

        /// <summary>
        /// 新工作流 Id
        /// </summary>
        public string NewWorkflowId { get; set; }

        /// <summary>
        /// 附加延迟时间（毫秒）.
        /// </summary>
        public int? DelayMileTime { get; set; }

        /// <summary>
        /// Both workflow ids are required positional arguments, and DelayMileTime stays null unless
        /// a delay is passed.
        /// </summary>
        public CopyApprovalHistoryCommand(string oldWorkflowId, string newWorkflowId, int? delayMileTime = null)
        {
            OldWorkflowId = oldWorkflowId;
            NewWorkflowId = newWorkflowId;
            DelayMileTime = delayMileTime;
        }
    }
}
