using System;
using System.Net;

namespace DrabeVex.Application.Exceptions
{
	/// <summary>
	/// 前置条件验证异常
	/// </summary>
	public class PreconditionException : Exception
	{
		/// <summary>
		/// 错误码
		/// </summary>
		public HttpStatusCode Code { get; } = HttpStatusCode.PreconditionFailed;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">错误信息</param>
		/// <param name="code">错误码</param>
		public PreconditionException(string message, HttpStatusCode code = HttpStatusCode.PreconditionFailed)
			: base(message)
		{
			// The default is 412 Precondition Failed; passing another code changes the status
			// reported.
			Code = code;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public PreconditionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message"></param>
		public PreconditionException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public PreconditionException()
		{
		}
	}
}
