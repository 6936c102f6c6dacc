/*
 * A MediatR pipeline behavior wraps the handler, times each request, and logs it at a chosen level
 * when it runs longer than a threshold. The settings come from RequestPerformanceLoggerAttribute
 * on the request type and are cached in a static dictionary after the first lookup. Without the
 * attribute the defaults are enabled, 3000 ms and Warning. When disabled, the handler is called
 * without timing.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using DrabeVex.Application.Interfaces;
using MediatR.Pipeline;

namespace DrabeVex.Application.Behaviors
{
	/// <summary>
	/// MediatR 性能拦截器，执行时间过长会记录日志
	/// </summary>
	/// <typeparam name="TRequest">请求类型</typeparam>
	/// <typeparam name="TResponse">响应类型</typeparam>
	public class RequestPerformanceBehavior<TRequest, TResponse>
		: IPipelineBehavior<TRequest, TResponse>
		where TRequest : IRequest<TResponse>
	{
		/// <summary>
		/// 请求上下文缓存，保存每个 TRequest 类型的缓存
		/// </summary>
		private static readonly ConcurrentDictionary<Type, (bool, int, LogLevel)>
			dict = new ConcurrentDictionary<Type, (bool, int, LogLevel)>();

		/// <summary>
		/// 日志记录器
		/// </summary>
		private readonly ILogger _logger;

		/// <summary>
		/// 公开的访问当前用户的信息
		/// </summary>
		private readonly ICurrentUserService _currentUserService;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="logger">日志对象</param>
		/// <param name="currentUserService">用户对象</param>
		public RequestPerformanceBehavior(ILogger<TRequest> logger, ICurrentUserService currentUserService)
		{
			_logger = logger;
			_currentUserService = currentUserService;
		}

		public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
		{
			// 是否启用性能日志的依据（是否在请求类中标记 RequestPerformanceLogger 特性）
			var key = typeof(TRequest);
			// These are the defaults for a request class without the attribute. A request taking
			// 3001 ms is logged at Warning, but one taking exactly 3000 ms is not, because the
			// check is strictly greater than the threshold.
			var (enableLogger, logThreshold, logLevel) = (true, 3000, LogLevel.Warning);
			if (!dict.ContainsKey(key))
			{
				var attr = key.GetCustomAttributes(typeof(RequestPerformanceLoggerAttribute), false)
					.FirstOrDefault() as RequestPerformanceLoggerAttribute;

				if (attr != null)
				{
					(enableLogger, logThreshold, logLevel) = (attr.Enable, attr.Threshold, attr.LogLevel);
				}
				// A race where two threads both miss the cache is harmless, since both compute the
				// same tuple from the same attribute.
				dict.AddOrUpdate(key, (enableLogger, logThreshold, logLevel), (__, ___) => (enableLogger, logThreshold, logLevel));
			}
			else
			{
				// 获取结果
				(enableLogger, logThreshold, logLevel) = dict[key];
			}

			// 不启用则不记录日志
			if (!enableLogger)
			{
				return await next();
			}

			var sw = new Stopwatch();
			sw.Start();

			// An exception thrown by the handler propagates past this point, so a failed request
			// is neither timed nor logged here.
			var response = await next();

			sw.Stop();
			var milliseconds = sw.ElapsedMilliseconds;
			if (milliseconds > logThreshold)
			{
				var requestName = typeof(TRequest).Name;
				var userId = _currentUserService.UserId;
				_logger.Log(logLevel, "DrabeVex Long Running Request: {Name} ({ElapsedMilliseconds} milliseconds) {@UserId} {@Request}", requestName, milliseconds, userId, request);
			}

			return response;
		}
	}
}
