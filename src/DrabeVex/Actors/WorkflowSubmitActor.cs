/*
 * Submits a workflow. A SubmitCommand is mapped to a WorkflowSubmitCommand, switched to update
 * mode when the command reports it is an update, and sent through the mediator, after which an
 * empty ActorResult is the reply. A failure is logged and returned in the result's Exception.
 * Other message types are only logged and get no reply.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Mappings;
using MediatR;
using Proto;

namespace DrabeVex.Actors;

/// <summary>
/// 工作流发起
/// </summary>
public class WorkflowSubmitActor : PersistActor
{
    private readonly ISender _sender;
    private readonly ILogger<WorkflowSubmitActor> _logger;

    public WorkflowSubmitActor(ISender sender,
        ILogger<WorkflowSubmitActor> logger,
        IActorProvider provider)
        : base(provider, logger)
    {
        _sender = sender;
        _logger = logger;
    }

    public override async Task OnApply(object message, IContext context)
    {
        try
        {
            await SubmitAsync(message, context);
        }
        catch (Exception ex)
        {
            _logger.LogError("流程提交异常： {@ex}", ex);
            context.Respond(new ActorResult()
            {
                Exception = ex
            });
        }
    }

    private async Task SubmitAsync(object message, IContext context)
    {
        _logger.LogInformation("{actor} 开始工作流提交: {@message}", ActorId, message);

        if (message is SubmitCommand cmd)
        {
            var c = cmd.FastMapTo<WorkflowSubmitCommand>();
            if (cmd.IsUpdate())
            {
                c.EnableUpdateMode();
            }

            await _sender.Send(c);
            // Replying only after Send returns means success is reported once the submission is
            // done.
            context.Respond(new ActorResult());
        }

        _logger.LogInformation(" {actor} 完成工作流提交", ActorId);
    }
}
