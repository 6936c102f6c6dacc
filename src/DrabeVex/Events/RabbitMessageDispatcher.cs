/*
 * Receives each message that EasyNetQ's auto-subscriber delivers, resolves the consumer class from
 * the root service provider and invokes it. A consumer exception is caught here. Unless the
 * message is itself an EventConsumeErrorEvent, an error event is first published on the configured
 * IEventBus. The exception is then logged and not rethrown. The logger and the bus are resolved
 * once, in the constructor, and reused for every message.
 */
using EasyNetQ;
using EasyNetQ.AutoSubscribe;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Events
{
    /// <summary>
    /// rabbitmq消息转发器
    /// </summary>
    public class RabbitMessageDispatcher : IAutoSubscriberMessageDispatcher
    {
        private readonly IServiceProvider _provider;
        private readonly ILogger<RabbitMessageDispatcher> _logger;
        private readonly IEventBus _bus;

        public RabbitMessageDispatcher(IServiceProvider provider)
        {
            _provider = provider;
            // ActivatorUtilities returns the registered service, or constructs the type with
            // constructor arguments taken from the provider when none is registered.
            _logger = GetService<ILogger<RabbitMessageDispatcher>>(_provider);
            _bus = GetService<IEventBus>(_provider);
        }

        /// <summary>
        /// Synchronous counterpart of DispatchAsync. It waits on the error publish with Wait(), so
        /// the delivering thread is held until that publish, including its hooks, completes.
        /// </summary>
        void IAutoSubscriberMessageDispatcher.Dispatch<TMessage, TConsumer>(TMessage message, CancellationToken cancellationToken)
        {
            var consumer = GetService<TConsumer>(_provider);
            if (consumer == null)
            {
                _logger.LogWarning("消费者{consumer}未注册..", nameof(TConsumer));
                return;
            }
            var consumerName = consumer.GetType().Name;
            try
            {
                consumer.Consume(message, cancellationToken);
            }
            catch (Exception ex)
            {
                //发送异常通知
                // An error while consuming an error event is only logged, not published again.
                if (message is not EventConsumeErrorEvent)
                {
                    _bus.PublishAsync(new EventConsumeErrorEvent()
                    {
                        Consumer = consumerName,
                        Type = "rabbitmq",
                        Message = message,
                        Details = ex
                    }, cancellationToken).Wait();
                }

                _logger.LogError("RabbitMQ事件消费异常: {@ex}", ex);
            }
        }

        async Task IAutoSubscriberMessageDispatcher.DispatchAsync<TMessage, TConsumer>(TMessage message, CancellationToken cancellationToken)
        {
            var consumer = GetService<TConsumer>(_provider);
            if (consumer == null)
            {
                _logger.LogWarning("消费者{consumer}未注册..", nameof(TConsumer));
                return;
            }

            var consumerName = consumer.GetType().Name;
            try
            {
                // Exceptions from the consumer are handled in the catch below and do not leave
                // this method.
                await consumer.ConsumeAsync(message, cancellationToken);
            }
            catch (Exception ex)
            {
                // Under the RabbitMQ bus this error event goes out through the broker and reaches
                // error consumers through this same dispatcher; an error while consuming an error
                // event is only logged.
                if (message is not EventConsumeErrorEvent)
                {
                    await _bus.PublishAsync(new EventConsumeErrorEvent()
                    {
                        Consumer = consumerName,
                        Type = "rabbitmq",
                        Message = message,
                        Details = ex
                    }, cancellationToken);
                }

                _logger.LogError("RabbitMQ事件消费异常: {@ex}", ex);
            }
        }

        /// <summary>
        /// Because of the fallback to construction, a consumer class with no registration can still
        /// be built here, as long as its constructor arguments can be resolved.
        /// </summary>
        private T GetService<T>(IServiceProvider provider)
        {
            return ActivatorUtilities.GetServiceOrCreateInstance<T>(provider);
        }
    }
}
