/*
 * Stages a workflow draft. A SaveCommand is mapped to a WorkflowSaveCommand, switched to update
 * mode when the command reports it is an update, and sent through the mediator. The empty
 * ActorResult reply follows the send, and a failure comes back in the result's Exception. Any
 * other message gets no reply.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Mappings;
using MediatR;
using Proto;

namespace DrabeVex.Actors;

/// <summary>
/// 工作流暂存
/// </summary>
public class WorkflowSaveActor : PersistActor
{
    private readonly ISender _sender;
    private readonly ILogger<WorkflowSaveActor> _logger;

    public WorkflowSaveActor(ISender sender,
        ILogger<WorkflowSaveActor> logger,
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
            await SaveAsync(message, context);
        }
        catch (Exception ex)
        {
            _logger.LogError("工作流暂存异常: {@ex}", ex);
            context.Respond(new ActorResult
            {
                Exception = ex
            });
        }
    }

    private async Task SaveAsync(object message, IContext context)
    {
        _logger.LogInformation("{actor} 开始处理工作流暂存: {@message}", ActorId, message);

        if (message is SaveCommand saveCommand)
        {
            var cmd = saveCommand.FastMapTo<WorkflowSaveCommand>();

            // EnableUpdateMode is called only when IsUpdate is true; otherwise the mapped command
            // keeps whatever mode the mapping gave it.
            if (saveCommand.IsUpdate())
            {
                cmd.EnableUpdateMode();
            }

            await _sender.Send(cmd);
            context.Respond(new ActorResult());
        }

        _logger.LogInformation("{actor} 完成工作流暂存处理", ActorId);
    }
}
