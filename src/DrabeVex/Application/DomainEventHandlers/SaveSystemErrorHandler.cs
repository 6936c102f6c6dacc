/*
 * Records event-consumer failures. Each EventConsumeErrorEvent is passed through MediatR as a
 * LogSystemErrorCommand built from its consumer, type, message and details, in that order.
 */
using DrabeVex;
using DrabeVex.Application.Commands;
using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.DomainEventHandlers;

public class SaveSystemErrorHandler : IEventConsumer<EventConsumeErrorEvent>
{
    private readonly ISender _sender;
    public SaveSystemErrorHandler(ISender sender)
    {
        _sender = sender;
    }
    public async Task ConsumeAsync(EventConsumeErrorEvent message, CancellationToken cancellationToken = default)
    {
        await _sender.Send(new LogSystemErrorCommand(
                message.Consumer,
                message.Type,
                message.Message,
                message.Details
            ), cancellationToken);
    }
}
