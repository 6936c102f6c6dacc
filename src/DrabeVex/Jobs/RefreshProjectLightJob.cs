/*
 * Scheduled job that calls RefreshAllProjectLight on the actor service. It logs before the call,
 * and logs rather than rethrows any exception the call throws.
 */
using FluentScheduler;
using DrabeVex.Actors;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Jobs;

/// <summary>
/// 刷新项目灯任务
/// </summary>
public class RefreshProjectLightJob : IJob
{
    private readonly ILogger<RefreshProjectLightJob> _logger;
    private readonly IActorService _actor;

    public RefreshProjectLightJob(ILogger<RefreshProjectLightJob> logger, IActorService actor)
    {
        _logger = logger;
        _actor = actor;
    }

    public void Execute()
    {
        _logger.LogInformation("请求刷新项目灯API ...");
        try
        {
            _actor.RefreshAllProjectLight();
        }
        catch (Exception ex)
        {
            _logger.LogError("请求刷新项目灯API时发生错误: {@ex}", ex);
        }
    }
}
