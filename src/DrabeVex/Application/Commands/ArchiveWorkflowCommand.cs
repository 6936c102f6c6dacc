using DrabeVex.Application.Interfaces;
using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 归档工作流命令
    /// </summary>
    public class ArchiveWorkflowCommand : IRequest, ICurrentUserId
    {
        /// <summary>
        /// 新表单Id
        /// </summary>
        public string NewAuditId { get; set; }
        /// <summary>
        /// 旧表单Id
        /// </summary>
        public string AuditId { get; set; }
        /// <summary>
        /// 待改为此表单Id
        /// </summary>
        public string ConnectAuditId { get; set; }

        /// <summary>
        /// 此命令也应该排除掉审核数据，设计缺陷
        /// </summary>
        public AuditInfo AuditInfo { get; set; }

        /// <summary>
        /// 当前用户Id
        /// </summary>
        public string CurrentUserId { get; set; }
    }
}
