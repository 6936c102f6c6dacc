/*
 * Routes cancel, reply and create chat commands to their MediatR handlers and answers every
 * message with an ActorResult. OnApply wraps ProcessMessage so that a handler exception is logged
 * and returned inside the result instead of being thrown to the caller.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;

using MediatR;

namespace DrabeVex.Actors;

/// <summary>
/// 沟通
/// </summary>
public class ChatActor : PersistActor
{
    private readonly ILogger<ChatActor> _logger;
    private readonly IMediator _mediator;

    public ChatActor(ILogger<ChatActor> logger, IActorProvider provider, IMediator mediator) : base(provider, logger)
    {
        _logger = logger;
        _mediator = mediator;
    }

    public async Task ProcessMessage(object message)
    {
        // Any other message type matches no case, does nothing, and still gets an empty
        // ActorResult.
        switch (message)
        {
            case CancelChatCommand req:
                await _mediator.Send(req);
                break;

            case ReplyChatCommand req:
                await _mediator.Send(req);
                break;

            case CreateChatCommand req:
                await _mediator.Send(req);
                break;
        }
    }

    public async override Task OnApply(object message, Proto.IContext context)
    {
        _logger.LogInformation("{actor} 开始处理沟通 {@message}", ActorId, message);

        try
        {
            await ProcessMessage(message);
            // The reply is sent only after the handler finishes, so the caller waits for the
            // command.
            context.Respond(new ActorResult());
        }
        catch (Exception ex)
        {
            _logger.LogError("沟通处理异常 {@ex}", ex);
            context.Respond(new ActorResult() { Exception = ex });
        }

        _logger.LogInformation("{actor} 完成处理沟通", ActorId);
    }
}
