/*
 * Publishes events to RabbitMQ through EasyNetQ and then runs every registered event hook in its
 * own DI scope. No consumer is called here; consumers receive the message from the broker through
 * the subscriptions that RabbitWorkerService creates.
 */
using EasyNetQ;
using DrabeVex.Events;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Events
{
    /// <summary>
    /// rabbitmq事件总线
    /// </summary>
    public class RabbitMQEventBus : IEventBus
    {
        public readonly IBus _bus;
        private readonly ILogger<RabbitMQEventBus> _logger;
        private readonly IServiceProvider _provider;

        public RabbitMQEventBus(IBus bus, IServiceProvider provider, ILogger<RabbitMQEventBus> logger)
        {
            _bus = bus;
            _logger = logger;
            _provider = provider;
        }

        public async Task PublishAsync<T>(T @event, CancellationToken cancellationToken = default)
            where T : class, IIntegrationEvent
        {

            _logger.LogInformation("send rabbitmq event: {@event}", @event);
            // Passing the runtime type publishes a derived event under its concrete type even when
            // T is a base type. If this call throws, the hooks are skipped.
            await _bus.PubSub.PublishAsync(@event, @event.GetType(), cancellationToken);
            //hook的处理应该不需要会影响到主流程
            await NotifyEventHookAsync(@event);

        }

        /// <summary>
        /// Each hook's exception is logged and swallowed, so one failing hook does not stop the
        /// rest.
        /// </summary>
        private async Task NotifyEventHookAsync<T>(T @event) where T : class, IIntegrationEvent
        {
            using var scope = _provider.CreateScope();
            var hooks = scope.ServiceProvider.GetServices<IEventHook>();
            foreach (var hook in hooks)
            {
                try
                {
                    await hook.OnEventAsync(@event);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Memory 事件钩子异常: {@ex}", ex);
                }
            }
        }
    }
}
