/*
 * Handles SendEventNotifyCommand by publishing its wrapped integration event to the event bus with
 * the cancellation token; nothing else is done.
 */
using DrabeVex.Events;

namespace DrabeVex.Application.Commands;

public class NotifyProjectStatusChangedCommandHandler : IRequestHandler<SendEventNotifyCommand>
{
    private readonly IEventBus _bus;

    public NotifyProjectStatusChangedCommandHandler(IEventBus bus)
    {
        _bus = bus;
    }

    public async Task Handle(SendEventNotifyCommand request, CancellationToken cancellationToken)
    {
        await _bus.PublishAsync(request.Event, cancellationToken);
    }
}
