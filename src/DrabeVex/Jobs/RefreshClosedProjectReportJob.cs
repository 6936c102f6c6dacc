/*
 * Scheduled job that sends one RefreshClosedProjectReportsCommand through the actor service. It
 * logs before sending, and any exception thrown by Send is logged and swallowed instead of
 * reaching the scheduler.
 */
using NorvoRix.Actors;
using FluentScheduler;
using DrabeVex.Application.Commands;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Jobs;

/// <summary>
/// 刷新非高可用项目报表任务
/// </summary>
public class RefreshClosedProjectReportJob : IJob
{
    private readonly ILogger<RefreshProjectReportJob> _logger;
    private readonly INorvoRixActorService _actor;

    public RefreshClosedProjectReportJob(ILogger<RefreshProjectReportJob> logger, INorvoRixActorService actor)
    {
        _logger = logger;
        _actor = actor;
    }

    public void Execute()
    {
        _logger.LogInformation("请求刷新项目报表API ...");
        try
        {
            _actor.Send(new RefreshClosedProjectReportsCommand());
        }
        catch (Exception ex)
        {
            _logger.LogError("请求刷新项目报表API时发生错误: {@ex}", ex);
        }
    }
}
