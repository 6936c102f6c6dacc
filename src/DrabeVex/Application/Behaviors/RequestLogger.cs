/*
 * A MediatR pre-processor runs before a request reaches its handler. It decides from the request
 * type's RequestLoggerAttribute whether to log. It fills in the caller's user id on requests that
 * carry one, then writes an information log entry. Logging stays on unless the attribute disables
 * it, and that decision is cached per request type.
 */
using DrabeVex.Application.Interfaces;
using MediatR.Pipeline;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Behaviors
{
	/// <summary>
	/// MediatR 日志拦截器
	/// </summary>
	/// <typeparam name="TRequest">请求类型</typeparam>
	public class RequestLogger<TRequest> : IRequestPreProcessor<TRequest>
	{
		/// <summary>
		/// 日志记录器
		/// </summary>
		private readonly ILogger _logger;

		/// <summary>
		/// 公开的访问当前用户的信息
		/// </summary>
		private readonly ICurrentUserService _currentUserService;

		/// <summary>
		/// 请求上下文缓存，保存每个 TRequest 类型的缓存
		/// </summary>
		private static readonly ConcurrentDictionary<Type, bool> dict = new ConcurrentDictionary<Type, bool>();

		public RequestLogger(ILogger<TRequest> logger, ICurrentUserService currentUserService)
		{
			_logger = logger;
			_currentUserService = currentUserService;
		}

		public Task Process(TRequest request, CancellationToken c)
		{
			// 获取请求类是否记录日志的依据（在请求类中是否标记 RequestLogger 特性）
			var key = typeof(TRequest);
			var enableLogger = true;
			// The first call reads the attribute and stores the answer, and later calls read the
			// stored answer. Because the field is static in a generic class, each closed
			// RequestLogger<TRequest> has its own dictionary holding only its own key.
			if (!dict.ContainsKey(key))
			{
				var attr = key.GetCustomAttributes(typeof(RequestLoggerAttribute), false)
					.FirstOrDefault() as RequestLoggerAttribute;
				if (attr != null)
				{
					enableLogger = attr.Enable;
				}
				// 缓存结果
				dict.AddOrUpdate(key, enableLogger, (__, ___) => enableLogger);
			}
			else
			{
				// 获取结果
				enableLogger = dict[key];
			}

			// 不启用则不记录日志
			if (!enableLogger)
			{
				return Task.CompletedTask;
			}

			var requestName = typeof(TRequest).Name;
			var userId = _currentUserService.UserId;

			// 替换 UserId
			if (!userId.IsNullOrWhiteSpace() && request is ICurrentUserId r && r.CurrentUserId.IsNullOrWhiteSpace())
			{
				// This runs only when a user id is known, the request implements ICurrentUserId
				// and its own value is blank, so an id the caller already set is kept.
				r.CurrentUserId = userId;
			}

			_logger.LogInformation("DrabeVex Request: {Name} {@UserId} {@Request}", requestName, userId ?? "Anonymous", request);

			return Task.CompletedTask;
		}
	}
}
