/*
 * Carries a workflow audit record and a creation timestamp as a MediatR request that returns no
 * result.
 */
using System;
using DrabeVex.Data;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands
{
    public class AppendProjectChangeLogCommand : IRequest
    {
        
        public AuditInfo Workflow { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
