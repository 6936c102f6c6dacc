/*
 * Hands out identifiers. A NewTaskIdCommand goes through the mediator and its result is the reply,
 * while any other message except Started gets a new ObjectId string. On failure the exception is
 * logged and the bare exception object is sent back as the reply, not wrapped in a result.
 */
using DrabeVex.Application.Commands;
using MediatR;
using Proto;
using Proto.Mailbox;

namespace DrabeVex.Actors;

public class AuditCodeActor(ILogger<TaskIdActor> logger, IMediator mediator) : IActor
{
    private readonly ILogger<TaskIdActor> _logger = logger;
    private readonly IMediator _mediator = mediator;

    public async Task OnApply(object message, IContext context)
    {
        _logger.LogInformation("开始生成单号 {@message}", message);
        object result;
        try
        {
            result = message switch
            {
                NewTaskIdCommand cmd => await _mediator.Send(cmd),
                _ => ObjectId.NewId().ToString()
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "生成单号失败 {@message}", message);
            context.Respond(ex);
            return;
        }
        context.Respond(result);

        _logger.LogInformation("完成生成工作流单号 {@result}", result);
    }

    public async Task ReceiveAsync(IContext context)
    {
        // Started is the lifecycle message a spawned actor receives, so skipping it keeps it from
        // being answered with a fresh ObjectId.
        if (context.Message is Started)
            return;

        await OnApply(context.Message, context);
    }
}
