/*
 * Approval request carrying the workflow Id, a remark, edited flow steps, form data, attachments,
 * a mobile flag and a flag to end the flow directly. It implements IApprovalAuditInfo, keys itself
 * by workflow Id through HashBy, and keeps UserId out of the NSwag OpenAPI description.
 */
using NorvoRix.Actors;

using DrabeVex.Domain;

using MediatR;

using NSwag.Annotations;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class ApproveCommand : IRequest, IApprovalAuditInfo, IActorHash
    {
        [Description("工作流 ID")]
        public string Id { get; set; }

        [Description("说明")]
        public string Remark { get; set; }


        [Description("流程数据")]
        public WorkflowSteps Flow { get; set; }


        [Description("审批数据")]
        public WorkflowData Data { get; set; }


        [Description("附件数据")]
        public WorkflowAttachmentData Attachments { get; set; }


        [Description("是否来自移动端")]
        public bool IsFromMobile { get; set; }

        [OpenApiIgnore]
        public string UserId { get; set; }


        [Description("直接结束流程")]
        public bool DirectEndFlow { get; set; }


        public string HashBy()
        {
            return Id;
        }
    }
}
