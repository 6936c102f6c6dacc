// A stand-in for the package FluentScheduler, which isn't served here,
// with just the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FluentScheduler;

// The scheduler: each schedule has its own timer, set to its next run and set again after each run.
public static class JobManager
{
    private static readonly object Lock = new object();
    private static readonly List<Schedule> Schedules = new List<Schedule>();

    // Makes the jobs scheduled by type. Set it before Initialize; unset, jobs are made with their
    // parameterless constructor.
    public static IJobFactory JobFactory { get; set; }

    // Raised with what a job threw; the job stays scheduled.
    public static event Action<JobExceptionInfo> JobException;

    // Starts the registry's schedules.
    public static void Initialize(Registry registry)
    {
        foreach (var schedule in registry.Schedules) Begin(schedule);
    }

    // Schedules a job of type T, named after the type.
    public static void AddJob<T>(Action<Schedule> schedule) where T : IJob
    {
        var added = Schedule.ForJob<T>();
        schedule(added);
        Begin(added);
    }

    // Stops and drops the schedules of that name (a run under way finishes).
    public static void RemoveJob(string name)
    {
        List<Schedule> removed;
        lock (Lock)
        {
            removed = Schedules.Where(s => s.Name == name).ToList();
            Schedules.RemoveAll(s => s.Name == name);
        }
        foreach (var schedule in removed) schedule.Stop();
    }

    private static void Begin(Schedule schedule)
    {
        lock (Lock) Schedules.Add(schedule);
        schedule.Begin();
    }

    internal static void RaiseJobException(JobExceptionInfo info)
    {
        try
        {
            JobException?.Invoke(info);
        }
        catch
        {
            // A failing handler must not stop the schedule.
        }
    }
}

// A job's failure: what it threw.
public class JobExceptionInfo
{
    public JobExceptionInfo(Exception exception)
    {
        Exception = exception;
    }

    public Exception Exception { get; }
}
