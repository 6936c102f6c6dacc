/*
 * Request carrying an audit id and a user id for task processing; its only constructor sets both.
 */
using MediatR;

namespace DrabeVex.Application.Commands
{
    public class UpdateTaskProcessingCommand : IRequest
    {
        public string AuditId { get; set; }

        public string UserId { get; set; }


        public UpdateTaskProcessingCommand(string auditId, string userId)
        {
            AuditId = auditId;
            UserId = userId;
        }
    }
}
