/*
 * User recall request on a loaded AuditInfo with a remark and the acting user id.
 */
using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    public class WorkflowUserRecallCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }

        public string Remark { get; set; }

        public string UserId { get; set; }
    }
}
