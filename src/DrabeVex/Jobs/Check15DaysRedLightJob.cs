/*
 * Scheduled job that logs a start message and sends one red-light notification command through the
 * actor service. The command's target end date is computed from the clock at run time.
 */
using NorvoRix.Actors;
using FluentScheduler;
using DrabeVex.Application.Commands;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace DrabeVex.Jobs;

/// <summary>
/// 15天红灯项目警报
/// </summary>
public class Check15DaysRedLightJob : IJob
{
    private readonly ILogger<Check15DaysRedLightJob> _logger;
    private readonly INorvoRixActorService _actor;

    public Check15DaysRedLightJob(ILogger<Check15DaysRedLightJob> logger, INorvoRixActorService actor)
    {
        _logger = logger;
        _actor = actor;
    }

    public void Execute()
    {
        _logger.LogInformation("检查 15 天红灯项目 ...");
        // TargetEndOn is today minus 14 days by local server time. For example, a run on the 20th
        // targets the 6th of the same month.
        _actor.Send(new SendRedLightNotifyCommand { TargetEndOn = LocalDate.FromDateTime(DateTime.Now).PlusDays(-14) });
    }
}
