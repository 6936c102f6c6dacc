using System;

namespace DrabeVex.Application.Exceptions
{
	/// <summary>
	/// 找不到指定资源异常
	/// </summary>
	public class NotFoundException : Exception
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="name"></param>
		/// <param name="key"></param>
		public NotFoundException(string name, object key)
			: base($"Entity \"{name}\" ({key}) was not found.")
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public NotFoundException()
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">提示信息</param>
		public NotFoundException(string message)
		   : base(message)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="message">提示信息</param>
		/// <param name="innerException">基类异常</param>
		public NotFoundException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
