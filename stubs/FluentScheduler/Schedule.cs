// A stand-in for the package FluentScheduler, which isn't served here,
// with just the members the program calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FluentScheduler;

// When one job runs: ToRunNow() (once, at start), and/or a period from ToRunEvery(n) or AndEvery(n)
// with its unit; Days() can take a time of day with At(hours, minutes). Times are local.
public class Schedule
{
    // Long waits are taken in steps of at most an hour, each measured again against the clock, so
    // a change of the clock (daylight saving, a correction) is caught up with.
    private static readonly TimeSpan MaxWait = TimeSpan.FromHours(1);

    private readonly Func<Task> _run;
    private readonly object _lock = new object();
    private bool _runNow;
    private int _interval;
    private TimeSpan _unit;
    private TimeSpan? _atTimeOfDay;
    private bool _periodStarted;
    private Timer _timer;
    private bool _stopped;

    // `run` is one run of the job; what it throws goes to JobManager.JobException.
    internal Schedule(string name, Func<Task> run)
    {
        Name = name;
        _run = run;
    }

    internal string Name { get; }

    // The next time the job is due, or null when it is not due again.
    internal DateTime? NextRun { get; private set; }

    internal static Schedule ForJob<T>() where T : IJob
        => new Schedule(typeof(T).Name, () => RunJobAsync((JobManager.JobFactory ?? DefaultJobFactory.Instance).GetJobInstance<T>()));

    // One run of a job: made afresh for it, awaited if asynchronous, disposed if disposable.
    private static async Task RunJobAsync(IJob job)
    {
        try
        {
            if (job is IAsyncJob asyncJob) await asyncJob.ExecuteAsync();
            else job.Execute();
        }
        finally
        {
            (job as IDisposable)?.Dispose();
        }
    }

    public Schedule ToRunNow()
    {
        _runNow = true;
        return this;
    }

    public TimeUnit ToRunEvery(int interval) => Every(interval);

    public TimeUnit AndEvery(int interval) => Every(interval);

    private TimeUnit Every(int interval)
    {
        if (interval <= 0) throw new ArgumentOutOfRangeException(nameof(interval), interval, "The interval must be positive.");
        _interval = interval;
        return new TimeUnit(this);
    }

    // A period needs both the count and its unit.
    private bool IsPeriodic => _interval > 0 && _unit > TimeSpan.Zero;

    internal void SetUnit(TimeSpan unit) => _unit = unit;

    internal void SetTimeOfDay(TimeSpan timeOfDay) => _atTimeOfDay = timeOfDay;

    // Sets the first run: now when ToRunNow() was called, else the first time of the period.
    internal DateTime? Start(DateTime now)
    {
        _periodStarted = !_runNow;
        NextRun = _runNow ? now : FirstOfPeriod(now);
        return NextRun;
    }

    // Moves on from the run that was due at NextRun, once it has finished at `now`; after the
    // ToRunNow() run, the period counts from that run's time. Runs missed meanwhile (a long run, a
    // sleeping machine) are skipped, not made up.
    internal DateTime? Advance(DateTime now)
    {
        if (!IsPeriodic || NextRun == null)
        {
            NextRun = null;
            return null;
        }

        var next = _periodStarted ? FollowingOf(NextRun.Value) : FirstOfPeriod(NextRun.Value).Value;
        _periodStarted = true;
        while (next <= now) next = FollowingOf(next);
        NextRun = next;
        return next;
    }

    private DateTime? FirstOfPeriod(DateTime now)
    {
        if (!IsPeriodic) return null;
        if (_atTimeOfDay is TimeSpan at)
        {
            // The next time the clock shows `at`: today if that is still ahead, else tomorrow.
            var today = now.Date + at;
            return today > now ? today : now.Date.AddDays(1) + at;
        }
        return now + _interval * _unit;
    }

    private DateTime FollowingOf(DateTime previous)
    {
        if (_atTimeOfDay is TimeSpan at) return previous.Date.AddDays(_interval) + at;
        return previous + _interval * _unit;
    }

    internal void Begin()
    {
        lock (_lock)
        {
            if (_stopped) return;
            if (Start(DateTime.Now) == null) return;
            _timer = new Timer(_ => _ = OnTimerAsync(), null, Timeout.Infinite, Timeout.Infinite);
            Arm();
        }
    }

    internal void Stop()
    {
        lock (_lock)
        {
            _stopped = true;
            _timer?.Dispose();
            _timer = null;
        }
    }

    // Called under _lock.
    private void Arm()
    {
        if (_stopped || _timer == null || NextRun == null) return;
        var wait = NextRun.Value - DateTime.Now;
        if (wait < TimeSpan.Zero) wait = TimeSpan.Zero;
        if (wait > MaxWait) wait = MaxWait;
        _timer.Change(wait, Timeout.InfiniteTimeSpan);
    }

    private async Task OnTimerAsync()
    {
        lock (_lock)
        {
            if (_stopped || NextRun == null) return;
            // The timer may wake a little early, or a long wait was cut into steps: wait again.
            if (NextRun.Value > DateTime.Now)
            {
                Arm();
                return;
            }
        }

        await RunOnceAsync();

        lock (_lock)
        {
            if (_stopped) return;
            Advance(DateTime.Now);
            Arm();
        }
    }

    private async Task RunOnceAsync()
    {
        try
        {
            await _run();
        }
        catch (Exception ex)
        {
            JobManager.RaiseJobException(new JobExceptionInfo(ex));
        }
    }

    private sealed class DefaultJobFactory : IJobFactory
    {
        public static readonly DefaultJobFactory Instance = new DefaultJobFactory();

        public IJob GetJobInstance<T>() where T : IJob => Activator.CreateInstance<T>();
    }
}

// The unit of the period given to ToRunEvery(n) or AndEvery(n).
public class TimeUnit
{
    private readonly Schedule _schedule;

    internal TimeUnit(Schedule schedule) => _schedule = schedule;

    public void Hours() => _schedule.SetUnit(TimeSpan.FromHours(1));

    public DayUnit Days()
    {
        _schedule.SetUnit(TimeSpan.FromDays(1));
        return new DayUnit(_schedule);
    }
}

// A period of days, which can run at a set time of day.
public class DayUnit
{
    private readonly Schedule _schedule;

    internal DayUnit(Schedule schedule) => _schedule = schedule;

    public void At(int hours, int minutes)
    {
        if (hours < 0 || hours > 23) throw new ArgumentOutOfRangeException(nameof(hours), hours, "Hours run from 0 to 23.");
        if (minutes < 0 || minutes > 59) throw new ArgumentOutOfRangeException(nameof(minutes), minutes, "Minutes run from 0 to 59.");
        _schedule.SetTimeOfDay(new TimeSpan(hours, minutes, 0));
    }
}
