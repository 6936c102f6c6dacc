/*
 * Async scheduled job that sends a SyncLicenseCommand through the actor service and then finishes.
 * Awaiting the completed task only satisfies the async signature, and exceptions from Send are not
 * caught.
 */
using NorvoRix.Actors;
using FluentScheduler;
using DrabeVex.Application.Commands;
using DrabeVex.Actors;

namespace DrabeVex.Jobs;

/// <summary>
/// 统计
/// </summary>
public class StatisticJob : IAsyncJob
{
    private readonly IActorService _actor;

    public StatisticJob(IActorService actor)
    {
        _actor = actor;
    }

    public async Task ExecuteAsync()
    {
        _actor.Send(new SyncLicenseCommand());
        await Task.CompletedTask;
    }
}
