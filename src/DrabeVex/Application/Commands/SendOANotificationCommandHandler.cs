using Dapper.Smoothie;

using DrabeVex.Database;
using DrabeVex.Events;

namespace DrabeVex.Application.Commands;

public class SendOANotificationCommandHandler : IRequestHandler<SendOANotificationCommand>
{
    private readonly IEventBus _eventBus;

    private readonly ISender _sender;

    private readonly IDbContext _db;

    public SendOANotificationCommandHandler(IEventBus eventBus, ISender sender, IDbContext db)
    {
        _eventBus = eventBus;
        _sender = sender;
        _db = db;
    }

    public async Task Handle(SendOANotificationCommand request, CancellationToken cancellationToken)
    {
        // 发送OA代办
        if (await _db.GetConnection().GetAsync<TodoInfo>(request.TodoId) is not { } todo)
        {
            return;
        }

        // The to-do's own link is swapped for a jump link generated from it, and that link is the
        // one sent.
        var url = await _sender.Send(
            new CreateJumpUrlCommand
            {
                Id = todo.Id,
                Url = todo.Url,
                Type = JumpType.Todo,
                Remark = todo.Id
            }, cancellationToken);

        // Sends the user, to-do and audit ids along with the jump link.
        await _eventBus.PublishAsync(new SendOAEvent
                                     {
                                         Url = url,
                                         UserId = request.UserId,
                                         TodoId = request.TodoId,
                                         AuditId = request.AuditId
                                     }, cancellationToken);
    }
}
