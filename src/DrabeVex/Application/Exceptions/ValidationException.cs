/*
 * Carries validation failures grouped by property, plus an HTTP status code that defaults to
 * BadRequest. The failure-list constructor chains to the parameterless one for the default message
 * and an empty dictionary. It groups messages by snake-case property name and takes the status
 * code from the first failure whose error code is numeric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FluentValidation.Results;

namespace DrabeVex.Application.Exceptions
{
	/// <summary>
	/// 验证失败、参数异常
	/// </summary>
	public class ValidationException : Exception
	{
		/// <summary>
		/// 错误码
		/// </summary>
		public HttpStatusCode Code { get; private set; } = HttpStatusCode.BadRequest;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValidationException()
			: base("数据不符合要求")
		{
			Failures = new Dictionary<string, string[]>();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="failures"></param>
		public ValidationException(List<ValidationFailure> failures)
			: this()
		{
			var failureGroups = failures
				.GroupBy(e => e.PropertyName, e => e.ErrorMessage);

			foreach (var failureGroup in failureGroups)
			{
				var propertyName = failureGroup.Key;
				var propertyFailures = failureGroup.ToArray();

				// GroupBy yields distinct property names, but two names can convert to one key.
				// For example, UserName and userName both become user_name, and Add would then
				// throw.
				Failures.Add(propertyName.ToSnake(), propertyFailures);
			}

			// 如果有 HttpStatusCode 信息，则替换
			string errCode = failures.Find(f => f.ErrorCode.IsNumber())?.ErrorCode;
			if (errCode.IsNotNullAndWhiteSpace())
			{
				var statusCode = HttpStatusCode.BadRequest;
				// Enum.TryParse accepts any integer string, so "404" gives NotFound, and an
				// undefined number such as "999" is still stored as that value.
				if (Enum.TryParse(errCode, out statusCode))
				{
					Code = statusCode;
				}
			}
		}

		/// <summary>
		/// 错误集合
		/// </summary>
		public IDictionary<string, string[]> Failures { get; }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message"></param>
		public ValidationException(string message)
			: base(message)
		{
			Failures = new Dictionary<string, string[]>();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValidationException(string message, Exception innerException)
			: base(message, innerException)
		{
			Failures = new Dictionary<string, string[]>();
		}
	}

	internal static class StringExtensions
	{
		/// <summary>
		/// 转换驼峰字符串为下划线
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string ToSnake(this string input)
		{
			// The lookbehind skips the first character, so OrderId becomes order_id rather than
			// _order_id.
			return System.Text.RegularExpressions.Regex.Replace(input, @"(?<=.)([A-Z])", "_$0", System.Text.RegularExpressions.RegexOptions.Compiled)
				.ToLowerInvariant();
		}
	}
}
