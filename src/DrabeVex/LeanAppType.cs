/*
 * Product edition values with display descriptions, numbered in steps of ten from zero.
 */
using System.ComponentModel;

namespace DrabeVex
{
	/// <summary>
	/// 产品版本号
	/// </summary>
	public enum LeanAppType
	{
		[Description("标准版")]
		Standard = 0,

		[Description("专业版")]
		Pro = 10,

		[Description("企业版")]
		Max = 20
	}
}
