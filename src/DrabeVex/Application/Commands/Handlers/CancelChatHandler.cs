/*
 * Cancels a chat by loading the ChatInfo with the command's id and refusing when it is missing,
 * when the requester did not create it, or when it is already done or cancelled. Otherwise it
 * marks the chat cancelled, saves it and announces the change. The same ChatStatusChangedEvent
 * goes to mediator notification handlers and to the WorkflowLogActor, and only after the update
 * has been written.
 */
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers;

public class CancelChatHandler : IRequestHandler<CancelChatCommand>
{
    private readonly IDbContext _db;
    private readonly IMediator _mediator;
    private readonly IDateTime _time;
    private readonly IActorService _actor;

    public CancelChatHandler(IDbContext db, IDateTime time, IMediator mediator, IActorService actor)
    {
        _db = db;
        _time = time;
        _mediator = mediator;
        _actor = actor;
    }

    public async Task Handle(CancelChatCommand request, CancellationToken cancellationToken)
    {
        var chat = await _db.GetConnection().GetAsync<ChatInfo>(request.Id);
        if (chat is null)
            throw new PreconditionException("不能取消不存在的沟通");
        await UpdateChat(request, chat);
    }

    private async Task UpdateChat(CancelChatCommand request, ChatInfo chat)
    {
        var userId = request.UserId;

        // Only the creator may cancel. This check comes before the status checks, so a non-creator
        // gets this error even for a finished chat.
        if (userId != chat.CreatedBy)
            throw new PreconditionException("非沟通发起人不能取消");

        var info = await _db.GetConnection().GetAsync<ChatInfo>(request.Id);

        if (info.Status == ChatStatus.Done)
            throw new PreconditionException($"{info.Title} 的沟通已完成");
        if (info.Status == ChatStatus.Cancelled)
            throw new PreconditionException($"{info.Title} 的沟通已取消");

        // Status and ModifiedOn are set on the instance loaded in Handle, and that instance is
        // what UpdateAsync writes and what the event carries.
        chat.Status = ChatStatus.Cancelled;
        chat.ModifiedOn = _time.Now;
        await _db.GetConnection().UpdateAsync(chat);

        var cancelChatEvent = new ChatStatusChangedEvent(userId, chat, _time.Now, request.IsFromMobile);

        await _mediator.Publish(cancelChatEvent);
        _actor.Send<WorkflowLogActor>(cancelChatEvent);
    }
}
