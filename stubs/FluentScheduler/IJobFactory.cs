// A stand-in for the package FluentScheduler, which isn't served here,
// with just the members the program calls.
namespace FluentScheduler;

// Creates the job instance for each run of a job scheduled by type (JobManager.JobFactory).
public interface IJobFactory
{
    IJob GetJobInstance<T>() where T : IJob;
}
