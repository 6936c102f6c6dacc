using System.ComponentModel;

namespace DrabeVex
{
	/// <summary>
	/// 审批状态
	/// 数据库类型：tinyint
	/// </summary>
	public enum AuditStatus
	{
		/// <summary>
		/// 未提交审批
		/// </summary>
		[Description("未提交")]
		UnSubmitted = 0,

		/// <summary>
		/// 未接收项目（针对下发与变更类型）
		/// </summary>
		[Description("未接收")]
		UnReceived = 1,

		/// <summary>
		/// 审批中
		/// </summary>
		[Description("流程中")]
		Reviewing = 10,

		/// <summary>
		/// 审批通过，意味着审批完成
		/// </summary>
		[Description("已完成")]
		Approved = 20,

		/// <summary>
		/// 驳回
		/// </summary>
		[Description("驳回")]
		Rejected = 30,

		/// <summary>
		/// 废弃（审批取消）
		/// </summary>
		[Description("废弃")]
		Abandoned = -1
	}
}
