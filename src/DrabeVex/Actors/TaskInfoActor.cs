/*
 * Applies UpdateTaskInfoCommand messages through the mediator and ignores any other type. It never
 * replies, even on success, and an exception is only logged, so the sender learns of neither the
 * outcome nor a failure.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using MediatR;
using Proto;

namespace DrabeVex.Actors;

/// <summary>
/// 工作流基本信息更新
/// </summary>
public class TaskInfoActor(
    ILogger<TaskInfoActor> logger,
    ISender mediator,
    IActorProvider provider)
    : PersistActor(provider, logger)
{
    private readonly ILogger<TaskInfoActor> _logger = logger;
    private readonly ISender _mediator = mediator;

    public override async Task OnApply(object message, IContext context)
    {
        _logger.LogInformation("{actor} 开始任务更新 {@message}", ActorId, message);

        try
        {
            await ProcessAsync(message);
        }
        catch (Exception ex)
        {
            // Catching here means OnApply completes normally whatever the command does.
            _logger.LogError("任务更新异常： {@ex}", ex);
        }

        _logger.LogInformation("{actor} 完成任务更新", ActorId);
    }

    public async Task ProcessAsync(object message)
    {
        switch (message)
        {
            case UpdateTaskInfoCommand x:
                {
                    await _mediator.Send(x);
                    break;
                }
        }
    }
}
