/*
 * Delivers events inside the process. Each publish opens a DI scope, resolves every registered
 * consumer for the event type, awaits them one after another, and then runs every event hook in a
 * second scope. A consumer that throws does not stop the others. Its failure is republished
 * through this same bus as an EventConsumeErrorEvent and then logged, so error consumers run
 * nested inside the publish that failed. Hooks run after all consumers, and hook failures are only
 * logged.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Events
{
    /// <summary>
    /// 本地进程事件总线
    /// </summary>
    public class MemoryEventBus : IEventBus
    {
        private readonly ILogger<MemoryEventBus> _logger;
        private readonly IServiceProvider _provider;

        public MemoryEventBus(ILogger<MemoryEventBus> logger, IServiceProvider provider)
        {
            _logger = logger;
            _provider = provider;
        }

        /// <summary>
        /// 发布事件,可以扩展为发布到rabbitmq
        /// </summary>
        /// <param name="event"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task PublishAsync<T>(T @event, CancellationToken cancellationToken = default) where T : class, IIntegrationEvent
        {
            // The scope stays open until every consumer, including any nested error publish, has
            // finished. Disposable transient consumers created from it are disposed at the end of
            // this method.
            using var scope = _provider.CreateScope();
            var eventType = @event.GetType();
            // When T is a base type, as in PublishAsync<IntegrationEvent>(new SendOAEvent()), the
            // names differ. Consumers are then resolved for SendOAEvent by reflection, and
            // consumers registered only for IntegrationEvent are not called. When the names match,
            // the typed lookup is used.
            if (typeof(T).FullName != eventType.FullName)
            {
                var consumerType = typeof(IEventConsumer<>).MakeGenericType(eventType);
                var consumers = scope.ServiceProvider.GetServices(consumerType);
                foreach (var con in consumers)
                {
                    try
                    {
                        await ConsumeAsync(con, eventType, @event, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        //发送异常通知
                        await NotifyErrorEvent(con.GetType().Name, @event, ex, cancellationToken);

                        _logger.LogError("Memory 事件消费异常: {@ex}", ex);
                    }
                }
            }
            else
            {
                var consumers = scope.ServiceProvider.GetServices<IEventConsumer<T>>();
                foreach (var con in consumers)
                {
                    try
                    {
                        await con.ConsumeAsync(@event, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        //发送异常通知
                        await NotifyErrorEvent(con.GetType().Name, @event, ex, cancellationToken);
                        _logger.LogError("Memory 事件消费异常: {@ex}", ex);
                    }
                }
            }

            // Hooks see the event once per publish, after all consumers, whether or not a consumer
            // failed.
            await NotifyEventHookAsync(@event);
        }

        private async Task NotifyErrorEvent(string consumerName, object message, Exception ex, CancellationToken cancellationToken)
        {
            // An error raised while consuming an error event is only logged, not published again.
            if (message is EventConsumeErrorEvent)
            {
                return;
            }
            await PublishAsync(new EventConsumeErrorEvent()
            {
                Consumer = consumerName,
                Type = "memory",
                Message = message,
                Details = ex
            }, cancellationToken);
        }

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

        /// <summary>
        /// Builds and compiles an expression that calls the consumer's public ConsumeAsync. The
        /// chosen overload's parameter types must exactly match the runtime types of the arguments,
        /// here the event's concrete type and CancellationToken. A new delegate is compiled on
        /// every call.
        /// </summary>
        private static Task ConsumeAsync(object obj, Type eventType, params object[] parameters)
        {

            if (obj == null)
            {
                return Task.CompletedTask;
            }
            var paramExps = parameters.Select(p => p.GetType()).ToArray();
            var mi = obj.GetType().GetMethod("ConsumeAsync", paramExps);
            var call = Expression.Call(Expression.Constant(obj), mi, parameters.Select(Expression.Constant));
            return Expression.Lambda<Func<Task>>(call).Compile()();
        }
    }
}
