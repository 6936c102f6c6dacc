using System.ComponentModel;

namespace DrabeVex
{
	/// <summary>
	/// 消息正文格式
	/// 数据库类型：tinyint
	/// </summary>
	public enum MessageContentType
	{
		/// <summary>
		/// 纯文本
		/// </summary>
		[Description("文本")]
		Text = 0,

		/// <summary>
		/// Markdown 文本
		/// </summary>
		[Description("Markdown 文本")]
		Markdown = 10,

		/// <summary>
		/// HTML 文本
		/// </summary>
		[Description("HTML 文本")]
		HTML = 20
	}
}
