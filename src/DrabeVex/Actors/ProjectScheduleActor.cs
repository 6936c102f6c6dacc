/*
 * Runs a ScheduleProjectCommand through the mediator and replies with an empty ActorResult once it
 * completes. A failure is logged and returned in the result's Exception. Messages of any other
 * type are only logged and get no reply.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using MediatR;
using Proto;

namespace DrabeVex.Actors;

/// <summary>
/// 项目调度
/// </summary>
public class ProjectScheduleActor : PersistActor
{
    private readonly ISender _sender;
    private readonly ILogger<ProjectScheduleActor> _logger;

    public ProjectScheduleActor(ISender sender,
        ILogger<ProjectScheduleActor> logger,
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
        _logger.LogInformation("{actor} 开始处理过程调度创建: {@message}", ActorId, message);
        if (message is ScheduleProjectCommand command)
        {
            await _sender.Send(command);
            // The reply comes only after Send finishes, so a caller waiting on it sees the
            // schedule already created.
            context.Respond(new ActorResult());
        }

        _logger.LogInformation("{actor} 完成工程调度创建", ActorId);
    }
}
