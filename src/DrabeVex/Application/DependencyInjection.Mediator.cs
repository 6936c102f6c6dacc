/*
 * RegisterMediator adds a few services, collects the loaded assemblies, drops duplicates by full
 * name and passes them to AddAssembly. AddAssembly registers the handlers, then calls
 * RegisterMediatorOpenPipelines. That method scans concrete classes for pre-processor,
 * post-processor, behavior and stream behavior interfaces and registers them in
 * ServiceOrderAttribute order, then by full name, so the pipeline order comes from attributes
 * rather than hand-written AddBehavior calls. A separate extension sets Flurl client defaults for
 * proxies and JSON.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FluentValidation;
using Flurl.Http;
using Flurl.Http.Configuration;
using Flurl.Http.Newtonsoft;
using DrabeVex.Application;
using DrabeVex.Application.Behaviors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Infrastructure.Services;
using DrabeVex.Serialization;
using MediatR;
using MediatR.Pipeline;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application
{
	/// <summary>
	/// 依赖注入
	/// </summary>
	public static partial class DependencyInjection
	{
		/// <summary>
		/// 注册消息处理类集合（命令集 CommandHandler、查询集 QueryHandler、事件集 EventHandler）
		/// </summary>
		/// <param name="services">IoC 容器</param>
		/// <returns>IoC 容器</returns>
		public static IServiceCollection RegisterMediator(this IServiceCollection services)
		{
			services.AddTransient<IDateTime, DateTimeService>();
			services.AddSingleton<ProjectIdTree>();

			// Only assemblies whose full name starts with "DrabeVex", plus this one, are scanned, so
			// handlers in other assemblies are never registered.
			var assemblies = AppDomain.CurrentDomain.GetAssemblies()
				.Where(em => em.FullName.StartsWith("DrabeVex") || em == Assembly.GetExecutingAssembly()).ToArray();

			// The first assembly seen for each full name is kept, so an assembly loaded twice is
			// scanned once and its handlers are not registered twice.
			var assemblyDict = new Dictionary<string, Assembly>();
			foreach (var assem in assemblies)
			{
				if (assemblyDict.ContainsKey(assem.FullName))
				{
					continue;
				}
				assemblyDict[assem.FullName] = assem;
			}

			// AppDomain.GetAssemblies returns only assemblies already loaded, so an assembly that
			// matches the filter but is not yet loaded when this runs is not scanned.
			services.AddAssembly(assemblyDict.Values.ToArray());
			return services;
		}

		/// <summary>
		/// 注册消息类集合
		/// </summary>
		/// <param name="services">IoC 容器</param>
		/// <param name="assemblies">程序集集合</param>
		/// <returns>IoC 容器</returns>
		private static IServiceCollection AddAssembly(this IServiceCollection services, params Assembly[] assemblies)
		{
			services.AddMediatR(cfg =>
			{
				cfg.RegisterServicesFromAssemblies(assemblies);
				RegisterMediatorOpenPipelines(cfg, assemblies);
			});
			return services;
		}

		/// <summary>
		/// 注册管道
		/// 
		/// 使用开放泛型将 IPipelineBehavior/IRequestPreProcessor/IRequestPostProcessor 管道中间件 
		/// 在程序启动时自动装载，在开放管道类注明 ServiceOrderAttribute 指定顺序，同时支持开闭原则
		/// 
		/// 无需再使用 MediatR 的 cfg.AddBehavior，此步骤属于重复调用
		/// </summary>
		/// <param name="cfg">IoC 容器</param>
		/// <param name="assemblies">程序集集合</param>
		/// <returns>MediatR 消息对象</returns>
		private static MediatRServiceConfiguration RegisterMediatorOpenPipelines(this MediatRServiceConfiguration cfg, params Assembly[] assemblies)
		{
			// This query is deferred, so each of the four Types calls below enumerates it again
			// and calls GetTypes on every assembly again. GetTypes throws
			// ReflectionTypeLoadException if a type in a scanned assembly cannot be loaded.
			var types = assemblies.SelectMany(em => em.GetTypes()).Where(t => t.IsClass && !t.IsAbstract);

			// A class without ServiceOrderAttribute gets order 0, so order -1 comes before
			// unmarked classes and order 1 after them. Ties sort by full name, so the behaviors
			// shown here, which carry no attribute, are added as RequestPerformanceBehavior,
			// RequestValidationBehavior, then TracingBehavior.
			var preProcessorTypes = Types(typeof(IRequestPreProcessor<>));
			foreach (var type in preProcessorTypes)
			{
				// An open generic definition such as RequestLogger<> is registered as an open type
				// so MediatR closes it for each request type. A non-generic class is added as a
				// concrete type.
				if (type.IsGenericType)
				{
					cfg.AddOpenRequestPreProcessor(type);
					continue;
				}
				cfg.AddRequestPreProcessor(type);
			}

			var postProcessorTypes = Types(typeof(IRequestPostProcessor<,>));
			foreach (var type in postProcessorTypes)
			{
				if (type.IsGenericType)
				{
					cfg.AddOpenRequestPostProcessor(type);
					continue;
				}
				cfg.AddRequestPostProcessor(type);
			}

			var pipelineTypes = Types(typeof(IPipelineBehavior<,>));
			foreach (var type in pipelineTypes)
			{
				if (type.IsGenericType)
				{
					cfg.AddOpenBehavior(type);
					continue;
				}
				cfg.AddBehavior(type);
			}

			var streamPipelineTypes = Types(typeof(IStreamPipelineBehavior<,>));
			foreach (var type in streamPipelineTypes)
			{
				if (type.IsGenericType)
				{
					cfg.AddOpenStreamBehavior(type);
					continue;
				}
				cfg.AddStreamBehavior(type);
			}

			return cfg;

			// 本地函数
			IEnumerable<Type> Types(Type type)
			{
				// 从所有类中
				return types
					// 获取所有实现指定泛型接口的类
					.Where(em => em.GetInterfaces().Any(im => im.IsGenericType && im.GetGenericTypeDefinition() == type))
					// 获取类型附带的 ServiceOrder 的 Order 值
					.Select(ty => new { Type = ty, Order = ty.GetCustomAttribute<ServiceOrderAttribute>()?.Order ?? 0f })
					// 按 order 排序
					.OrderBy(em => em.Order).ThenBy(em => em.Type.FullName)
					// 只取类型
					.Select(em => em.Type);
			}
		}

		/// <summary>
		/// 不走本地代理
		/// </summary>
		public static void ConfigNoProxyHttpClient(this IFlurlClientCache cache)
		{
			// Clients built from the global Flurl defaults connect directly, with the inner
			// handler's proxy cleared and proxy use turned off.
			FlurlHttp.Clients.WithDefaults(con =>
			{
				con.ConfigureInnerHandler(c =>
				{
					c.Proxy = null;
					c.UseProxy = false;
				});
			});

			// JSON bodies for those clients go through Newtonsoft with the snake-case settings.
			FlurlHttp.Clients.UseNewtonsoft(AppJsonSerializerSettings.SnakeCase);
		}
	}
}
