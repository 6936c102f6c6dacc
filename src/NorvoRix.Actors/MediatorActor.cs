/*
 * Hands MediatR requests and notifications to the mediator from inside a persisted actor. It also
 * unwraps the MediatRMessage envelope used for messages that are not IActorHash. Requests that
 * expect a value are answered with an ActorResult.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Proto;
using NorvoRix.Persistence;

namespace NorvoRix.Actors;

public class MediatRMessage(object request) : IActorHash
{
    public object Message { get; set; } = request;

    /// <summary>
    /// HashBy returns this name, so every wrapped message of one type gives the same key.
    /// </summary>
    public string Type { get; private set; } =  request.GetType().AssemblyQualifiedName!;

    public string HashBy() => Type;
}


internal sealed class MediatorActor(ILogger<MediatorActor> logger, IMediator sender, IActorProvider provider) : PersistActor(provider, logger)
{
    private readonly IMediator _sender = sender;
    public override async Task OnApply(object message, IContext context)
    {
        if (message is IBaseRequest request)  
        {
            await ProcessRequestAsync(request, context);
        }
        else if (message is INotification notification)
        {
            await _sender.Publish(notification);
        }
        else if (message is MediatRMessage mediatRMessage)
        {
            if (mediatRMessage.Message is IBaseRequest innerRequest)
            {
                await ProcessRequestAsync(innerRequest, context);
            }
            else
            {
                await _sender.Publish(mediatRMessage.Message);
            }
        }
    }

    private async Task ProcessRequestAsync(IBaseRequest request, IContext context)
    {
        // A plain IRequest has no response value, so nothing is sent back.
        if (request is IRequest)
        {
            await _sender.Send(request);
        }
        else
        {
            var result = await _sender.Send(request, default);
            context.Respond(new ActorResult { Result = result });
        }
    }
}
