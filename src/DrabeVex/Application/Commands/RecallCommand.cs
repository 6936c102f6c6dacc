/*
 * Recall request for a workflow, carrying a remark, flow steps and form data. It has the
 * IAuditInfo shape that IAuditInfoCommandValidator checks, and HashBy keys it by workflow Id.
 */
using NorvoRix.Actors;

using DrabeVex.Domain;

using MediatR;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class RecallCommand : IRequest, IActorHash, IAuditInfo
    {
        [Description("工作流 ID")]
        public string Id { get; set; }


        [Description("说明")]
        public string Remark { get; set; }

        public string UserId { get; set; }


        public WorkflowSteps Flow { get; set; }


        public WorkflowData Data { get; set; }

        public string HashBy()
        {
            return Id;
        }
    }
}
