/*
 * Builds a service provider with logging, MediatR handlers from this assembly and the NorvoRix
 * actors, then checks two things. First, a MediatR request sent through the actor service reaches
 * its handler and its answer comes back. Second, a PersistActor applies the events stored for it
 * before it was spawned, in stored order and ahead of new messages, and removes each event once it
 * has been applied.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NorvoRix.Actors;
using Proto;
using Proto.DependencyInjection;

namespace DrabeVex.Tests.Library;

public class ActorTests
{
    public record Note(string Text);

    public record Double(int Value) : IRequest<int>;

    public class DoubleHandler : IRequestHandler<Double, int>
    {
        public Task<int> Handle(Double request, CancellationToken cancellationToken) => Task.FromResult(request.Value * 2);
    }

    /// <summary>Records what it applies, as the program's persisted actors do with their messages.</summary>
    public class NoteActor(IActorProvider provider, ILogger<NoteActor> logger, List<string> applied) : PersistActor(provider, logger)
    {
        /// <summary>
        /// Only Note messages are recorded; any other message completes without effect.
        /// </summary>
        public override Task OnApply(object message, IContext context)
        {
            if (message is Note note)
            {
                applied.Add(note.Text);
            }
            return Task.CompletedTask;
        }
    }

    private static IServiceProvider Services(List<string> applied)
    {
        // The list is a singleton, so the test reads what the actor recorded; NoteActor is
        // transient, so a new one is built for each spawn.
        var services = new ServiceCollection().AddLogging().AddSingleton(applied).AddTransient<NoteActor>();
        services.AddMediatR(c => c.RegisterServicesFromAssemblyContaining<ActorTests>());
        services.AddActors();
        return services.BuildServiceProvider();
    }

    [Fact]
    public async Task A_request_goes_through_the_mediator_actor_and_comes_back()
    {
        var actors = Services(new()).GetRequiredService<INorvoRixActorService>();

        Assert.Equal(42, await actors.RequestAsync(new Double(21)));
    }

    [Fact]
    public async Task An_actor_recovers_its_unhandled_events_when_it_starts_and_drops_them_once_applied()
    {
        var applied = new List<string>();
        var provider = Services(applied);
        var store = provider.GetRequiredService<IActorProvider>();
        var system = provider.GetRequiredService<ActorSystem>();
        // The store id that the actor spawned as notes reads from; the replay of the left-over
        // event shows the format matches.
        var actorId = $"DrabeVex_{nameof(NoteActor)}_notes";
        // Left over from a run that stopped before handling it.
        await store.PersistEventAsync(actorId, 0, new Note("left over"));

        var pid = system.Root.SpawnNamed(system.DI().PropsFor<NoteActor>(), "notes");
        system.Root.Send(pid, new Note("new"));
        // PoisonAsync returns after the actor has handled the messages queued before it and has
        // stopped, so the list is complete.
        await system.Root.PoisonAsync(pid);

        Assert.Equal(new[] { "left over", "new" }, applied);
        var remaining = new List<object>();
        // Reading the whole range finds nothing, so every applied event was removed.
        await store.GetEventsAsync(actorId, 0, long.MaxValue, remaining.Add);
        Assert.Empty(remaining);
    }

    [Fact]
    public async Task An_actor_recovers_several_left_over_events_in_the_order_they_were_stored()
    {
        var applied = new List<string>();
        var provider = Services(applied);
        var store = provider.GetRequiredService<IActorProvider>();
        var system = provider.GetRequiredService<ActorSystem>();
        var actorId = $"DrabeVex_{nameof(NoteActor)}_ordered";
        // Stored at positions 0 and 1.
        await store.PersistEventAsync(actorId, 0, new Note("first"));
        await store.PersistEventAsync(actorId, 1, new Note("second"));

        var pid = system.Root.SpawnNamed(system.DI().PropsFor<NoteActor>(), "ordered");
        system.Root.Send(pid, new Note("new"));
        await system.Root.PoisonAsync(pid);

        Assert.Equal(new[] { "first", "second", "new" }, applied);
        var remaining = new List<object>();
        await store.GetEventsAsync(actorId, 0, long.MaxValue, remaining.Add);
        Assert.Empty(remaining);
    }
}
