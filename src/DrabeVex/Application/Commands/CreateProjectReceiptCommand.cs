using MediatR;
using NorvoRix.Actors;
using Proto.Router;

namespace DrabeVex.Application.Commands;

public class CreateProjectReceiptCommand : IRequest<bool>, IActorHash
{
    public string ProjectPuid { get; set; }
    public string UserId { get; set; }
    public DateTime? CreatedOn { get; set; }
    public bool ShouldSendReceiveTodo { get; set; } = true;

    public CreateProjectReceiptCommand(string puid, string userId, DateTime? createdOn = null,
        bool sendReceiveTodo = true)
    {
        UserId = userId;
        ProjectPuid = puid;
        CreatedOn = createdOn;
        ShouldSendReceiveTodo = sendReceiveTodo;
    }

    /// <summary>
    /// Supplies the project puid as the actor hash key, so the key is the same for every request
    /// about one project.
    /// </summary>
    public string HashBy()
    {
        return ProjectPuid;
    }
}
