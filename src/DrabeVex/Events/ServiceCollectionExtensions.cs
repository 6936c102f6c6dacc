/*
 * Wires the event system into DI. It chooses the RabbitMQ or in-memory bus from configuration and
 * registers every concrete IEventConsumer<T> implementation in the given assemblies as a transient
 * service. It also records the assemblies that contained consumers in an EventsAssemblies
 * singleton, which RabbitWorkerService reads to create its subscriptions.
 */
using EasyNetQ;
using EasyNetQ.DI.Microsoft;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DrabeVex.Events
{
    public static class DependencyInjection
    {
        /// <summary>
        /// 注册event相关的处理器
        /// </summary>
        /// <param name="services"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public static IServiceCollection AddEventConsumers(this IServiceCollection services, IConfiguration config)
        {
            //获取所有引用的事件程序集
            var drabevexAssemblys = AppDomain.CurrentDomain
                .GetAssemblies()
                .Where(em => em.FullName.StartsWith("DrabeVex"));

            // Only assemblies already loaded into the AppDomain when this runs are scanned. An
            // assembly whose name starts with "DrabeVex" but is not loaded yet is missed.
            AddEventConsumers(services, config, drabevexAssemblys.ToArray());
            return services;
        }
        /// <summary>
        /// 注册事件consumer和事件总线
        /// </summary>
        /// <param name="services"></param>
        /// <param name="config"></param>
        /// <param name="assemblies"></param>
        /// <returns></returns>
        public static IServiceCollection AddEventConsumers(this IServiceCollection services,
            IConfiguration config,
            params Assembly[] assemblies)
        {
            //注册基础设施 event bus
            AddEvents(services, config);
            //程序集里面注册程序
            var assemblysList = new List<Assembly>();
            foreach (var assembly in assemblies)
            {
                var reg = RegisterMediatorEvents(services, assembly);
                if (reg)
                {
                    assemblysList.Add(assembly);
                }

            }
            services.AddSingleton(new EventsAssemblies(assemblysList.ToArray()));
            return services;
        }

        private static void AddEvents(IServiceCollection services, IConfiguration config)
        {
            // A non-blank RabbitMQ connection string selects the broker bus as a singleton,
            // together with EasyNetQ and the background subscriber. A missing or blank string
            // selects the in-memory bus, created anew for each resolution, and no subscriber runs.
            var url = config.GetConnectionString("RabbitMQ");

            if (!string.IsNullOrWhiteSpace(url))
            {
                services.AddSingleton<IEventBus, RabbitMQEventBus>();
                //添加 easynetQ
                services.RegisterEasyNetQ(url);
                //添加rabbitmq的消费者
                services.AddHostedService<RabbitWorkerService>();
            }
            else
            {
                //如果没有配置RabbitMQ就启用内存事件总线
                services.AddTransient<IEventBus, MemoryEventBus>();
            }
        }

        /// <summary>
        /// 反射抓取目标程序集里面的消费者notify实现
        /// </summary>
        /// <param name="services"></param>
        /// <param name="assembly"></param>
        private static bool RegisterMediatorEvents(IServiceCollection services, Assembly assembly)
        {
            var consumeType = typeof(IEventConsumer<>);

            var regist = false;
            // GetTypes throws ReflectionTypeLoadException when any type in the assembly cannot be
            // loaded.
            var types = assembly.GetTypes().Where(t => t.GetTypeInfo().IsClass && !t.GetTypeInfo().IsAbstract);
            foreach (var type in types)
            {
                // A class implementing both IEventConsumer<SendOAEvent> and
                // IEventConsumer<RemoveOAEvent> gets two transient registrations, one per
                // interface. An open generic class such as Handler<TEvent> :
                // IEventConsumer<TEvent> is skipped because its type argument is a generic
                // parameter.
                var consumeInterfaces = type.GetInterfaces()
                    .Where(i => i.GetTypeInfo().IsGenericType &&
                        i.GetGenericTypeDefinition() == consumeType &&
                        !i.GetGenericArguments()[0].IsGenericParameter);

                foreach (var intface in consumeInterfaces)
                {
                    services.AddTransient(intface, type);
                }

                regist = regist || consumeInterfaces.Any();
            }
            return regist;
        }
    }

    /// <summary>
    /// Holds only the assemblies that contributed at least one consumer.
    /// </summary>
    public record EventsAssemblies
    {
        public EventsAssemblies(params Assembly[] assemblies)
        {
            Assemblies = assemblies;
        }

        public Assembly[] Assemblies { get; private set; }
    }
}
