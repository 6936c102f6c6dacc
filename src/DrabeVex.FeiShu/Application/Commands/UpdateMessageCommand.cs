/*
 * Request wrapping a to-do removal event; FeiShuMessageHandler handles it by updating the sent
 * message.
 */
using DrabeVex.Events;
using MediatR;
namespace DrabeVex.Application.Commands;

/// <summary>
/// 删除待办
/// </summary>
public class UpdateMessageCommand : IRequest
{
    public RemoveOAEvent OAEvent { get; set; }
}
