using NorvoRix.Actors;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands;

public class CreateOATaskCommand : IRequest
{
    public CreateOATaskCommand(string userId,string todoId,string auditId)
    {
        UserId = userId;
        TodoId = todoId;
        AuditId = auditId;
    }
    public string UserId { get; set; }
    public string TodoId { get; set; }
    public string AuditId { get; set; }
}
