/*
 * Carries a to-do removal event as a request whose hash key is that event's user id.
 */
using NorvoRix.Actors;
using DrabeVex.Events;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands;


/// <summary>
/// 移除飞书待办(待阅)
/// </summary>
public class RemoveFeiShuTodoCommand : IRequest, IActorHash
{
    public RemoveOAEvent Message { get; set; } = null!;

    public string HashBy() => Message.UserId;
}
