// A stand-in for the package FluentScheduler, which isn't served here,
// with just the members the program calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FluentScheduler;

// A set of schedules, handed to JobManager.Initialize. Subclasses set their schedules up in their
// constructor.
public class Registry
{
    internal List<Schedule> Schedules { get; } = new List<Schedule>();

    // Runs a job of type T, made by JobManager.JobFactory for each run. The schedule is named
    // after the type, which is the name JobManager.RemoveJob takes.
    public Schedule Schedule<T>() where T : IJob
    {
        var schedule = FluentScheduler.Schedule.ForJob<T>();
        Schedules.Add(schedule);
        return schedule;
    }

    // Runs an action; such a schedule has no name.
    public Schedule Schedule(Action job)
    {
        var schedule = new Schedule(null, () =>
        {
            job();
            return Task.CompletedTask;
        });
        Schedules.Add(schedule);
        return schedule;
    }
}
