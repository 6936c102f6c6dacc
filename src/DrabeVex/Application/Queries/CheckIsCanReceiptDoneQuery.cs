/*
 * Carries the workflow id, the current user and numeric project ids to exclude from the check, and
 * is answered with a CheckResultModel.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 检查该收文是否能完结
    /// </summary>
    public class CheckIsCanReceiptDoneQuery : IRequest<CheckResultModel>, ICurrentUserId
    {
        public string AuditId { get; set; }
        public string CurrentUserId { get; set; }
        public long[] EscapeProjectIds { get; set; }
    }
}
