using System.ComponentModel;

namespace DrabeVex
{
	/// <summary>
	/// 消息类型
	/// 数据库类型：int16
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// 系统消息（不可更改，源代码中对应 MessageType.cs 文件）
		/// </summary>
		[Description("系统通知")]
		SystemMessage = 0,

		/// <summary>
		/// 系统广播（不可更改，源代码中对应 MessageType.cs 文件）
		/// </summary>
		[Description("系统通知")]
		SystemBroadcast = 1,

		/// <summary>
		/// 工作流消息（下发、变更、调度、回执）待办任务
		/// </summary>
		[Description("流程状态")]
		Workflow = 10,

		/// <summary>
		/// 工作流消息（下发、变更、调度、回执）抄送任务
		/// </summary>
		[Description("流程抄送")]
		WorkflowCopy = 11,

		/// <summary>
		/// 权限变更消息
		/// </summary>
		[Description("权限更新")]
		Permission = 20,

		/// <summary>
		/// 报表下载
		/// </summary>
		[Description("报表下载")]
		Report = 30,

		/// <summary>
		/// 其他消息
		/// </summary>
		[Description("其他")]
		Other = 100
	}
}
