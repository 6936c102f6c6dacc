/*
 * Reject request for a workflow with a remark, flow steps, form data, attachments and a mobile
 * flag, keyed by workflow Id through HashBy. UserId is left out of the OpenAPI description.
 * RejectToStep is an int, so when it is not set it holds 0, which the doc comment gives as the
 * start node.
 */
using NorvoRix.Actors;

using DrabeVex.Domain;

using MediatR;

using NSwag.Annotations;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class RejectCommand : IRequest, IActorHash, IAuditInfo
    {
        [Description("工作流 ID")]
        public string Id { get; set; }

        [Description("说明")]
        public string Remark { get; set; }

        [Description("工作流数据")]
        public WorkflowSteps Flow { get; set; }


        [Description("审批数据")]
        public WorkflowData Data { get; set; }


        [Description("附件数据")]
        public WorkflowAttachmentData Attachments { get; set; }


        [OpenApiIgnore]
        public string UserId { get; set; }


        /// <summary>
        /// 驳回到
        /// </summary>
        /// <value>
        /// 0: 驳回到开始节点. 减一：驳回到上一步（默认） index: 驳回到指定 ...
        /// </value>
        [Description("驳回到节点索引")]
        public int RejectToStep { get; set; }


        public bool IsFromMobile { get; set; }

        public string HashBy()
        {
            return Id;
        }
    }
}
