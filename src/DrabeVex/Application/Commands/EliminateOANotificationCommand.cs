namespace DrabeVex.Application.Commands;

public class EliminateOANotificationCommand : IRequest
{
    public EliminateOANotificationCommand(string userId, string todoId)
    {
        UserId = userId;
        TodoId = todoId;
    }

    public string UserId { get; set; }

    public string TodoId { get; set; }
}
