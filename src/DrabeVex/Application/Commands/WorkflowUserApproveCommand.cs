/*
 * User approval on a loaded AuditInfo, carrying a remark, edited flow steps, form data and
 * attachments. It also has flags for mobile origin, cascaded submission and ending the flow
 * directly. Unlike ApproveCommand it holds the workflow object rather than its Id.
 */
using DrabeVex.Data;
using DrabeVex.Domain;

using MediatR;

using NodaTime;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class WorkflowUserApproveCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }


        public string Remark { get; set; }

        public string UserId { get; set; }

        [Description("是否来自移动端")]
        public bool IsFromMobile { get; set; }


        [Description("流程数据")]
        public WorkflowSteps Flow { get; set; }


        [Description("审批数据")]
        public WorkflowData Data { get; set; }


        [Description("是否级联提交")]
        public bool IsCascade { get; set; }


        [Description("直接结束流程")]
        public bool DirectEndFlow { get; set; }

        [Description("附件数据")]
        public WorkflowAttachmentData Attachments { get; set; }
    }
}
