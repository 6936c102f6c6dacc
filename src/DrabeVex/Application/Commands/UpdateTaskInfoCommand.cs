/*
 * Request to update task info for a workflow, given either by AuditId or by a full AuditInfo, with
 * status, deletion, recall and to-do flags.
 */
using NorvoRix.Actors;

using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    public class UpdateTaskInfoCommand : IRequest, IActorHash
    {
        public AuditInfo Workflow { get; set; }

        public string AuditId { get; set; }

        public string UserId { get; set; }

        public TaskInfoStatus Status { get; set; }

        public bool? IsDeleted { get; set; }


        public string TodoId { get; set; }


        public bool IsRecall { get; set; }


        public bool ShouldEliminateTodo { get; set; }


        public string HashBy()
        {
            // AuditId wins when it is set, otherwise Workflow.Id is used. With both missing the
            // key is null.
            var id = AuditId ?? Workflow?.Id;
            return id;
        }
    }
}
