/*
 * A paged request for a workflow's chat records, which can be narrowed to one chat id or to a
 * topic search text. Page starts at 1 and Limit defaults to 10 per page.
 */
using System.ComponentModel;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Queries
{
    public class GetChatInfosQuery : IRequest<IEnumerable<ChatInfo>>, IPageFilter
    {
        [Description("流程 ID")]
        public string AuditId { get; set; }

        [Description("沟通 ID")]
        public string ChatId{ get; set; }
        
        [Description("沟通主题搜索")]
        public string Q { get; set; }

        [Description("分页索引")]
        public int Page { get; set; } = 1;
        [Description("分页大小")]
        public int Limit { get; set; } = 10;
    }
}
