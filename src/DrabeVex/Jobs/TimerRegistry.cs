using DrabeVex.Jobs;
using FluentScheduler;
using Microsoft.Extensions.Configuration;

namespace DrabeVex;

/// <summary>
/// When the scheduled jobs run. Lights and reports are refreshed at night, users and organisations
/// synced every hour, red-light and licence checks made in the morning, and the due todos sent
/// again at the configured time (TodoTimeOptions: the "Todo" settings section or the stored
/// configuration, read by TodoTimeChecker).
/// </summary>
public class TimerRegistry : Registry
{
    public TimerRegistry(IConfiguration config)
    {
        var todoTime = TodoTimeChecker.Options;
        Schedule<RefreshProjectLightJob>().ToRunNow().AndEvery(1).Days().At(1, 0);
        Schedule<RefreshProjectReportJob>().ToRunEvery(1).Days().At(2, 0);
        Schedule<RefreshClosedProjectReportJob>().ToRunEvery(1).Days().At(3, 0);
        Schedule<RefreshUsersJob>().ToRunEvery(1).Hours();
        Schedule<RefreshOrgsJob>().ToRunEvery(1).Hours();
        Schedule<Check15DaysRedLightJob>().ToRunEvery(1).Days().At(9, 0);
        Schedule<StatisticJob>().ToRunEvery(1).Days().At(8, 0);
        Schedule<Refresh3DaysTodosJob>().ToRunEvery(1).Days().At(todoTime.Hours, todoTime.Minutes);
    }
}

/// <summary>
/// Makes each run's job from the program's services.
/// </summary>
public class TimeJobFactory(IServiceProvider provider) : IJobFactory
{
    public IJob GetJobInstance<T>() where T : IJob => provider.GetOrCreateService<T>();
}
