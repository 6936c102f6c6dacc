/*
 * A MediatR pipeline behavior runs every registered FluentValidation validator for the request
 * type before the handler. It gathers the failures from all of them and throws the application's
 * ValidationException instead of calling the handler if any failed. With no validators registered,
 * the request passes straight through.
 */
using FluentValidation;
using DrabeVex.Application.Exceptions;
using MediatR;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Behaviors
{
	/// <summary>
	/// MediatR 验证拦截器
	/// </summary>
	/// <typeparam name="TRequest">请求类型</typeparam>
	/// <typeparam name="TResponse">响应类型</typeparam>
	public class RequestValidationBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
		where TRequest : notnull
	{
		/// <summary>
		/// 请求类型的验证器接口
		/// </summary>
		private readonly IEnumerable<IValidator<TRequest>> _validators;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="validators"></param>
		public RequestValidationBehavior(IEnumerable<IValidator<TRequest>> validators)
		{
			_validators = validators;
		}

		public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
		{
			var result = new List<FluentValidation.Results.ValidationFailure>();
			// Validators run one after another, and all of them run even after one fails, so the
			// exception reports every failure at once.
			foreach (var validator in _validators)
			{
				var validationResult = await validator.ValidateAsync(request, cancellationToken);
				if (!validationResult.IsValid)
				{
					result.AddRange(validationResult.Errors);
				}
			}

			var failures = result.Where(f => f != null).ToList();
			if (failures.Count != 0)
			{
				throw new ValidationException(failures);
			}

			return await next();
		}
	}
}
