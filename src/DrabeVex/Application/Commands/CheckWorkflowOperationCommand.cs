/*
 * Request asking whether a user may perform an action on a workflow, optionally with a changed
 * flow or a transfer recipient.
 */
using DrabeVex.Domain;

using MediatR;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class CheckWorkflowOperationCommand : IRequest
    {
        /// <summary>
        /// 工作流ID.
        /// </summary>
        [Description("工作流 ID")]
        public string Id { get; set; }


        /// <summary>
        /// 操作用户.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 当前处理人
        /// </summary>
        public string CurrentProcessPersonId { get => _currentProcessPersonId ?? UserId; set => _currentProcessPersonId = value; }

        /// <summary>
        /// Backing field for CurrentProcessPersonId; while it is null, the getter returns UserId.
        /// </summary>
        private string _currentProcessPersonId;


        /// <summary>
        /// 操作类型.
        /// </summary>
        public WorkflowActionType Action { get; set; }


        /// <summary>
        /// 操作改变的流程 为null代表不改变
        /// </summary>
        public WorkflowSteps Flow { get; set; }


        /// <summary>
        /// 转办接收人
        /// </summary>
        [Description("转办接收人")]
        public string TransferToUserId { get; set; }

        public CheckWorkflowOperationCommand()
        {
            // Runs before any object initializer sets UserId. UserId is therefore null here and
            // the field stays null, so the getter's fallback to the later UserId is what takes
            // effect.
            CurrentProcessPersonId = UserId;
        }
    }
}
