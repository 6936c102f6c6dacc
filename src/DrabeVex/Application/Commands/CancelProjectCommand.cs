using System.ComponentModel;
using DrabeVex.Actors;
using DrabeVex.Domain;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// Request to cancel or delete a project's receipt. IsDeleted and IsCascade choose how the
    /// receipt is retired.
    /// </summary>
    public class CancelProjectCommand : IRequest
    {
        /// <summary>
        /// Identifies the project whose receipt is affected. Project may be null when no approval
        /// snapshot was found.
        /// </summary>
        public string Puid { get; set; }
        public WorkflowProjectModel Project { get; set; }

        /// <summary>
        /// 导致回执的工作流 ID
        /// 
        /// 如果是取消回执，这必须是撤回回执的工作流 ID
        /// 
        /// 如果是回执删除，这必须是删除这个回执的工作流 ID
        /// 
        /// 如果是 补、审、终止导致的回执撤销，此项归属为导致这一切的工作流
        /// </summary>
        public string CausingWorkflowId { get; set; }
        
        /// <summary>
        /// 回执说明
        /// </summary>
        [Description("回执说明")]
        public string ReceiptDescription { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 操作人账号
        /// </summary>
        /// <remarks>仅回执删除时可不传</remarks>
        public string UserId { get; set; }

        /// <summary>
        /// 否为删除工作流，如果是删除工作流则将回执的 `is_deleted` 归属为 true，而不是像常规那样将 `is_latest` 设置为 false
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// 是否为级联撤回（所有节点一起撤回）
        /// </summary>
        public bool IsCascade { get; set; }
    }
}
