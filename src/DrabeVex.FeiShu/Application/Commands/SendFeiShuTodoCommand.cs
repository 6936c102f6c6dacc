/*
 * Carries a to-do send event as a request whose hash key is that event's user id.
 */
using NorvoRix.Actors;
using DrabeVex.Events;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands;

/// <summary>
/// 发送飞书待办(待阅)
/// </summary>
public class SendFeiShuTodoCommand : IRequest, IActorHash
{
    public SendOAEvent Message { get; set; } = null!;

    public string HashBy() => Message.UserId;
}
