using System;
using System.ComponentModel;

namespace DrabeVex
{
	/// <summary>
	/// 流程中审核人权限控制，同时结合 Role 权限控制
	/// 
	/// 说明：（OR）部分标注后，用户需要满足任意一个条件即可看到修改项
	/// 数据库类型：int
	/// </summary>
	[Flags]
	public enum AuditPermission
	{
		/// <summary>
		/// 无任何操作
		/// </summary>
		None = 0,

		/// <summary>
		/// 审批（副总、主管）
		/// </summary>
		[Description("审批")]
		Normal = 1 << 0,

		/// <summary>
		/// 回执（副总、主管）	（OR）
		/// </summary>
		[Description("修改完成情况")]
		ChangeReceiptType = 1 << 1,

		/// <summary>
		/// 打分（副总、主管）		（OR）
		/// </summary>
		[Description("打分")]
		Scoring = 1 << 2
	}
}
