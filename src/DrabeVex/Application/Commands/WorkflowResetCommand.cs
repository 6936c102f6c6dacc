/*
 * Reset request holding the loaded AuditInfo and the acting user id.
 */
using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    public class WorkflowResetCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }

        public string UserId { get; set; }
    }
}
