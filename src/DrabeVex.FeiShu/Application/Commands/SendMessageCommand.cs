/*
 * Request wrapping a to-do send event for FeiShu delivery.
 */
using DrabeVex.Events;
using MediatR;
namespace DrabeVex.Application.Commands;

/// <summary>
/// 发送待办
/// </summary>
public class SendMessageCommand : IRequest
{
    public SendOAEvent OAEvent { get; set; }
}
