/*
 * Carries a user id and a workflow id, and is answered with a sequence of
 * ConnectReceiptProjectModel entries.
 */
using DrabeVex.Domain;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 查询与本项目接洽的 More 项目列表
    /// </summary>
    public class GetConnectReceiptsQuery : IRequest<IEnumerable<ConnectReceiptProjectModel>>
    {
        public string UserId { get; set; }
        public string AuditId { get; set; }
    }
}
