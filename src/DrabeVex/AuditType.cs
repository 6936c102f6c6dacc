using System.ComponentModel;

namespace DrabeVex
{
	/// <summary>
	/// 审核类型
	/// 数据库类型：tinyint
	/// </summary>
	public enum AuditType
	{
		/// <summary>
		/// 未设置（默认值，按已保存的流程读取类型）
		/// </summary>
		[Description("未设置")]
		Unset = 0,

		/// <summary>
		/// 项目下发-审核（副总）
		/// </summary>
		[Description("项目下发")]
		ProjectIssue = 10,

		/// <summary>
		/// 项目变更-审核（副总）
		/// </summary>
		[Description("项目变更")]
		ProjectChange = 11,

		/// <summary>
		/// 项目回执-审核（副总+主管）
		/// </summary>
		[Description("项目回执")]
		ProjectReceipt = 20,

		/// <summary>
		/// 项目回执-接收（主管）
		/// </summary>
		[Description("项目回执接收")]
		ProjectReceiptReceive = 21,

		/// <summary>
		/// 过程调度-审核（副总+主管）
		/// </summary>
		[Description("过程调度")]
		ProcessSchedule = 50,

		/// <summary>
		/// 过程调度-接收（主管）
		/// </summary>
		[Description("过程调度接收")]
		ProcessScheduleReceive = 51,

		/// <summary>
		/// 沟通
		/// </summary>
		[Description("沟通")]
		FlowChat = 60

	}
}
