/*
 * A request asking whether a receipt delay can be granted on a workflow. It carries the requested
 * new end date and the current user, and is answered with a check result.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;
using NodaTime;

namespace DrabeVex.Application.Queries
{
    public class CheckIsCanReceiptDelayQuery : IRequest<CheckResultModel>, ICurrentUserId
    {
        public string AuditId { get; set; }

        public LocalDate? DelayEndTime { get; set; }
        public string CurrentUserId { get; set; }
        
        //如果原超期收文已经关闭，可添加屏蔽的项目 ID 检查
        public string[] EscapeProjectIds { get; set; }
    }
}
