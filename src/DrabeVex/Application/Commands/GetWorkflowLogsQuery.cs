/*
 * Defines the MediatR request for a workflow's approval trail, keyed by workflow id; UserId is
 * left out of the generated OpenAPI description.
 */
using System.Collections.Generic;
using DrabeVex.Domain;
using MediatR;
using System.ComponentModel;
using NSwag.Annotations;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 根据工作流 ID，获取流程步完成情况(审批流程轨迹)
    /// </summary>
    public class GetWorkflowLogsQuery : IRequest<IEnumerable<WorkflowLog>>
    {
        /// <summary>
        /// 工作流 ID
        /// </summary>
        [Description("工作流 ID")]
        public string Id { get; set; }

        [OpenApiIgnore]
        public string UserId { get; set; }
    }
}
