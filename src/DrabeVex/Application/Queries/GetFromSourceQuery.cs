/*
 * Wraps one workflow record, passed in through the constructor, and is answered with a single
 * string.
 */
using DrabeVex.Data;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 获取来源
    /// </summary>
    public class GetFromSourceQuery : IRequest<string>
    {
        public AuditInfo Workflow { get; set; }

        public GetFromSourceQuery(AuditInfo workflow)
        {
            Workflow = workflow;
        }
    }
}
