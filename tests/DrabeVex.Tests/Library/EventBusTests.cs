using DrabeVex.Events;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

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

    [Fact]
    public async Task The_memory_bus_hands_a_published_event_to_its_consumer()
    {
        var seen = new List<string>();
        var services = new ServiceCollection().AddLogging().AddSingleton(seen);
        services.AddEventConsumers(new ConfigurationBuilder().Build(), typeof(EventBusTests).Assembly);
        var bus = services.BuildServiceProvider().GetRequiredService<IEventBus>();

        await bus.PublishAsync(new OrderPlaced { Order = "A-1" });
        // Published under its base type, the event still reaches the consumers of its own type.
        await bus.PublishAsync<IntegrationEvent>(new OrderPlaced { Order = "A-2" });

        Assert.IsType<MemoryEventBus>(bus);
        Assert.Equal(new[] { "A-1", "A-2" }, seen);
    }
}
