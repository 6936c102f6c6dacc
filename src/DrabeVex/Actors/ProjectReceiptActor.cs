/*
 * Runs a CreateProjectReceiptCommand through the MediatR sender and replies with an empty
 * ActorResult once the handler has finished. Any exception from sending is caught, logged and
 * returned to the caller.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using MediatR;
using Proto;

namespace DrabeVex.Actors;

public class ProjectReceiptActor : PersistActor
{
    private readonly ISender _sender;
    private readonly ILogger<ProjectReceiptActor> _logger;

    /// <summary>
    /// The same logger instance is handed to the PersistActor base and kept here for this actor's
    /// own entries.
    /// </summary>
    public ProjectReceiptActor(ISender sender,
        ILogger<ProjectReceiptActor> logger,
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
            _logger.LogInformation("{actor} 开始处理项目回执流程创建: {@message}", ActorId, message);
            // A reply is sent only for CreateProjectReceiptCommand.
            if (message is CreateProjectReceiptCommand command)
            {
                // The send is awaited before the reply, so a success reply means the handler has
                // completed.
                await _sender.Send(command);
                context.Respond(new ActorResult());
            }

            _logger.LogInformation("{actor} 完成项目回执流程创建", ActorId);
        }
        catch (Exception ex)
        {
            _logger.LogError("工作流暂存异常: {@ex}", ex);
            // The exception goes back in the reply, so the waiting caller sees the failure.
            context.Respond(new ActorResult { Exception = ex });
        }
    }
}
