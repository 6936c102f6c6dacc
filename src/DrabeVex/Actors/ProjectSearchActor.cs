/*
 * Turns a RefreshAllProjectIndex message into a RefreshAllProjectIndexEvent published on the event
 * bus. Other messages are ignored, and no message gets a reply.
 */
using Proto;
using NorvoRix.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Events;

namespace DrabeVex.Actors;

public class ProjectSearchActor(IEventBus bus) : IActor
{
    private readonly IEventBus _bus = bus;

    public async Task ReceiveAsync(IContext context)
    {
        switch (context.Message)
        {
            case RefreshAllProjectIndex:
                await _bus.PublishAsync(new RefreshAllProjectIndexEvent());
                break;
        }
    }
}
