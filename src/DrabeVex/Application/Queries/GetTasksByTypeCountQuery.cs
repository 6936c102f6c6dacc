/*
 * Asks for the number of a user's tasks of one type and status, with optional filters for audit
 * status, name keyword and latest-only. It is marked with RequestPerformanceLogger(15000).
 */
using System.ComponentModel;
using NSwag.Annotations;

namespace DrabeVex.Application.Queries
{
    [RequestPerformanceLogger(15000)]
    public class GetTasksByTypeCountQuery : IRequest<int>, IGetTaskByType
    {
        [Description("任务类型")]
        public TaskInfoType Type { get; set; }

        [Description("任务状态")]
        public TaskInfoStatus Status { get; set; }

        [Description("流程状态")]
        public AuditStatus? AuditStatus { get; set; }

        [Description("关键词查询（任务名称）")]
        public string Q { get; set; }

        [Description("只获取最近一条工作流任务单")]
        public bool IsLatest { get; set; }
        
        /// <summary>
        /// This property is left out of the OpenAPI schema.
        /// </summary>
        [OpenApiIgnore]
        public string UserId { get; set; }
    }
}
