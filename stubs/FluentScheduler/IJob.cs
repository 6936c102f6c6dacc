// A stand-in for the package FluentScheduler, which isn't served here,
// with just the members the program calls.
using System.Threading.Tasks;

namespace FluentScheduler;

// A job the scheduler runs.
public interface IJob
{
    void Execute();
}

// A job whose work is asynchronous. It is an IJob too, so a scan for types implementing IJob
// finds it; the scheduler awaits ExecuteAsync instead of calling Execute.
public interface IAsyncJob : IJob
{
    Task ExecuteAsync();

    void IJob.Execute() => ExecuteAsync().GetAwaiter().GetResult();
}
