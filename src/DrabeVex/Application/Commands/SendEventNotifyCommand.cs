/*
 * Wraps an integration event for sending; its actor hash is the event id, so each event has its
 * own routing key.
 */
using NorvoRix.Actors;

using DrabeVex.Events;

using Proto.Router;

namespace DrabeVex.Application.Commands;

/// <summary>
/// 发送通知
/// </summary>
public class SendEventNotifyCommand : IRequest, IActorHash
{
    public SendEventNotifyCommand(IIntegrationEvent evt)
    {
        Event = evt;
    }

    public IIntegrationEvent Event { get; set; }

    public string HashBy()
    {
        return Event.EventId.ToString();
    }
}
