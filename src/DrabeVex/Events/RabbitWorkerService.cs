/*
 * Hosted service that, on startup, subscribes the consumer classes in the recorded event
 * assemblies to RabbitMQ through EasyNetQ's AutoSubscriber. Each delivered message is routed
 * through RabbitMessageDispatcher. It is registered only when a RabbitMQ connection string is
 * configured, and stopping it does nothing.
 */
using EasyNetQ;
using EasyNetQ.AutoSubscribe;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Events
{
    /// <summary>
    /// rabbitmq消费者后台服务
    /// </summary>
    public class RabbitWorkerService : IHostedService
    {
        private readonly IBus _bus;
        private readonly IServiceProvider _provider;
        private readonly ILogger<RabbitWorkerService> _logger;
        private readonly EventsAssemblies _assemblies;

        public RabbitWorkerService(IBus eventBus, IServiceProvider provider, ILogger<RabbitWorkerService> logger, EventsAssemblies assemblies)
        {
            _bus = eventBus;
            _provider = provider;
            _logger = logger;
            _assemblies = assemblies;
        }

        public Task StartAsync(CancellationToken cancellationToken = default)
        {
            return RegisterEventConsumbers(cancellationToken);
        }

        /// <summary>
        ///  EasyNetQ.AutoSubscribe  自动订阅
        ///  搜索目标程序集下所有实现了IConsumeAsync接口的类
        ///  字段subscriptionId取[应用程序名]-[消费者名称]
        /// </summary>
        /// <param name="cancellationToken"></param>
        private Task RegisterEventConsumbers(CancellationToken cancellationToken)
        {
            // The subscription id is the application's friendly name plus the consumer class name,
            // for example "MyApp-SendOAConsumer". EasyNetQ names the queue from this id, so
            // running instances of one application share a queue and compete for its messages. A
            // different application gets its own queue and receives its own copy of each message.
            var subscriber = new AutoSubscriber(_bus, _provider, AppDomain.CurrentDomain.FriendlyName)
            {
                GenerateSubscriptionId = c => AppDomain.CurrentDomain.FriendlyName + "-" + c.ConcreteType.Name
            };
            // Set before SubscribeAsync so every subscription created below uses this dispatcher.
            subscriber.AutoSubscriberMessageDispatcher = new RabbitMessageDispatcher(_provider);
            _logger.LogInformation("rabbit register: {app}", AppDomain.CurrentDomain.FriendlyName);
            // StartAsync returns this task, so the host starts once the subscriptions exist and
            // subscription errors are raised there.
            return subscriber.SubscribeAsync(_assemblies.Assemblies, cancellationToken);
        }


        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}
