// A stand-in for the package FluentScheduler, which isn't served here,
// with just the members the program calls.
using System.Collections.Generic;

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
}
