using NorvoRix.Actors;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands;

public class EliminateOATaskCommand : IRequest
{
    public EliminateOATaskCommand(string userId,string todoId)
    {
        TodoId = todoId;
        UserId = userId;
    }
    public string TodoId { get; set; }
    public string UserId { get; set; }
}
