/*
 * Scheduled job that sends one RefreshProjectReportCommand through the actor service, logging
 * before the send. Any exception thrown by Send is logged and swallowed, so a failed run does not
 * propagate out of Execute.
 */
using NorvoRix.Actors;
using FluentScheduler;
using DrabeVex.Application.Commands;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Jobs;

/// <summary>
/// 刷新高可用项目报表任务
/// </summary>
public class RefreshProjectReportJob : IJob
{
    private readonly ILogger<RefreshProjectReportJob> _logger;
    private readonly INorvoRixActorService _actor;

    public RefreshProjectReportJob(ILogger<RefreshProjectReportJob> logger, INorvoRixActorService actor)
    {
        _logger = logger;
        _actor = actor;
    }

    public void Execute()
    {
        _logger.LogInformation("请求刷新项目报表API ...");
        try
        {
            _actor.Send(new RefreshProjectReportCommand());
        }
        catch (Exception ex)
        {
            _logger.LogError("请求刷新项目报表API时发生错误: {@ex}", ex);
        }
    }
}
