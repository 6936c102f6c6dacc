/*
 * AddEventConsumers scans this assembly for consumers and picks the bus from configuration: with
 * no RabbitMQ connection string the test gets MemoryEventBus, and with one it gets
 * RabbitMQEventBus. The memory test publishes an event under its own type and under its base type.
 * The RabbitMQ test needs a broker on the configured host, starts the hosted workers by hand and
 * checks that every field of the event survives the trip, the base class's fields included.
 */
using DrabeVex.Domain;
using DrabeVex.Events;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NodaTime;

namespace DrabeVex.Tests.Library;

public class EventBusTests
{
    public class OrderPlaced : IntegrationEvent
    {
        public string Order { get; set; }
    }

    public class OrderPlacedConsumer(List<string> seen) : IEventConsumer<OrderPlaced>
    {
        public Task ConsumeAsync(OrderPlaced message, CancellationToken cancellationToken = default)
        {
            seen.Add(message.Order);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Shaped as the program's events are: a params constructor, a date, an interface member.
    /// </summary>
    public class ReceiptDelayed : IntegrationEvent
    {
        /// <summary>
        /// There is no parameterless constructor, so the event has to be rebuilt through this one.
        /// </summary>
        public ReceiptDelayed(params string[] puids) => ProjectPuids = puids;

        public string[] ProjectPuids { get; set; }

        public LocalDate? DelayEndTime { get; set; }

        public IUserInfo User { get; set; }
    }

    public class ReceiptDelayedConsumer(List<ReceiptDelayed> seen) : IEventConsumer<ReceiptDelayed>
    {
        public Task ConsumeAsync(ReceiptDelayed message, CancellationToken cancellationToken = default)
        {
            // The RabbitMQ consumer runs off the test's thread, so the list is locked both here
            // and where the test reads it.
            lock (seen) seen.Add(message);
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task The_memory_bus_hands_a_published_event_to_its_consumer()
    {
        var seen = new List<string>();
        var services = new ServiceCollection().AddLogging().AddSingleton(seen);
        // An empty configuration has no RabbitMQ connection string.
        services.AddEventConsumers(new ConfigurationBuilder().Build(), typeof(EventBusTests).Assembly);
        var bus = services.BuildServiceProvider().GetRequiredService<IEventBus>();

        await bus.PublishAsync(new OrderPlaced { Order = "A-1" });
        // Published under its base type, the event still reaches the consumers of its own type.
        await bus.PublishAsync<IntegrationEvent>(new OrderPlaced { Order = "A-2" });

        Assert.IsType<MemoryEventBus>(bus);
        Assert.Equal(new[] { "A-1", "A-2" }, seen);
    }

    [Fact]
    public async Task The_RabbitMQ_bus_carries_an_event_whole_to_its_consumer()
    {
        var seen = new List<ReceiptDelayed>();
        var services = new ServiceCollection().AddLogging().AddSingleton(seen);
        services.AddEventConsumers(new ConfigurationBuilder().AddInMemoryCollection(
            new Dictionary<string, string> { ["ConnectionStrings:RabbitMQ"] = "host=127.0.0.1" }).Build(), typeof(EventBusTests).Assembly);
        await using var provider = services.BuildServiceProvider();
        // No host runs here, so the hosted services that subscribe are started by hand.
        foreach (var worker in provider.GetServices<IHostedService>())
        {
            await worker.StartAsync(default);
        }
        var bus = provider.GetRequiredService<IEventBus>();
        // A fresh first puid lets the test pick out its own event from any other event on the
        // queue.
        var sent = new ReceiptDelayed(Guid.NewGuid().ToString("N"), "p-2")
        {
            DelayEndTime = new LocalDate(2025, 3, 31),
            User = new UserInfo { UserId = "zhangsan", Name = "张三", Roles = ["staff"] },
        };

        // The worker has subscribed once StartAsync returns; the loop only allows for delivery.
        ReceiptDelayed got = null;
        // Up to 30 tries, half a second apart. Publishing again on each try means a duplicate may
        // arrive, and the first match is taken.
        for (var i = 0; i < 30 && got is null; i++)
        {
            await bus.PublishAsync(sent);
            await Task.Delay(500);
            lock (seen) got = seen.FirstOrDefault(e => e.ProjectPuids[0] == sent.ProjectPuids[0]);
        }

        Assert.IsType<RabbitMQEventBus>(bus);
        Assert.NotNull(got);
        Assert.Equal(sent.ProjectPuids, got.ProjectPuids);
        Assert.Equal(new LocalDate(2025, 3, 31), got.DelayEndTime);
        Assert.Equal(new[] { "zhangsan", "张三", "staff" }, new[] { got.User.UserId, got.User.Name, got.User.Roles[0] });
        // EventId and EventCreationDate come from the base class and arrive as they were sent.
        Assert.Equal((sent.EventId, sent.EventCreationDate), (got.EventId, got.EventCreationDate));
    }
}
