/*
 * Scheduled job that sends a CheckTodoMessage addressed to OATodoCheckActor through the actor
 * service. It logs before the send, and logs rather than rethrows any exception the send raises.
 */
using NorvoRix.Actors;
using FluentScheduler;
using DrabeVex.Actors;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Jobs;

/// <summary>
/// 补发3天内待处理审批
/// </summary>
public class Refresh3DaysTodosJob : IJob
{
    private readonly ILogger<Refresh3DaysTodosJob> _logger;
    private readonly INorvoRixActorService _actor;

    public Refresh3DaysTodosJob(ILogger<Refresh3DaysTodosJob> logger, INorvoRixActorService actor)
    {
        _logger = logger;
        _actor = actor;
    }

    public void Execute()
    {
        _logger.LogInformation("请求补发3天内待办API ...");
        try
        {
            _actor.Send<OATodoCheckActor>(new CheckTodoMessage());
        }
        catch (Exception ex)
        {
            // Catching here keeps a failed send from escaping Execute, so the error shows up only
            // in the log.
            _logger.LogError("请求补发3天内待办API时发生错误: {@ex}", ex);
        }
    }
}
