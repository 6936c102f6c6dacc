/*
 * A paged request for a user's tasks of one type and status, with optional filters for audit
 * status, name keyword and latest-only, answered with TaskInfoModel entries. Page starts at 1 and
 * Limit defaults to 10. It shares IGetTaskByType with the count request.
 */
using System.ComponentModel;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries
{
    [RequestPerformanceLogger(15000)]
    public class GetTasksByTypeQuery : IRequest<IEnumerable<TaskInfoModel>>, IPageFilter, IGetTaskByType
    {
        [Description("任务类型")]
        public TaskInfoType Type { get; set; }

        [Description("任务状态")]
        public TaskInfoStatus Status { get; set; }

        [Description("流程状态")]
        public AuditStatus? AuditStatus { get; set; }
        [Description("只获取最近一条工作流任务单")]
        public bool IsLatest { get; set; }

        [Description("关键词查询（任务名称）")]
        public string Q { get; set; }

        [Description("分页索引")]
        public int Page { get; set; } = 1;
        [Description("分页大小")]
        public int Limit { get; set; } = 10;

        public string UserId { get; set; }
    }
}
