namespace DrabeVex
{
	/// <summary>
	/// ！！！IMPORTANT
	/// 
	/// 根据业务模块准备的微信模板消息
	/// 
	/// 数值从 1 开始以避免映射后出现类型错误，具体作用如下：
	/// 1.未接收项目撤回催办
	/// 10,11.未创建回执催办
	/// 20,21.未创建事后总结催办
	/// 30.一般催办
	/// 40.工作流消息（下发、审批等）
	/// 50.3 天未接收项目
	/// 
	/// !!!IMPORTANT
	/// 数据库中直接引用这些数值，因此修改时需要仔细！！！ 
	/// </summary>
	public enum MobileEventType
	{
		/// <summary>
		/// 1.未接收项目撤回催办
		/// 类型：任务
		/// 关键词：撤回人，撤回时间，转发内容
		/// </summary>
		ProjectRecall = 1,

		/// <summary>
		/// 10.未创建回执催办
		/// 类型：通知
		/// 关键词：过程节点，反馈日期，反馈人，工作内容
		/// </summary>
		ReceiptUnreceived = 10,

		/// <summary>
		/// 11.未创建回执催办(这是 ReceiptUnreceived 的转发)
		/// 类型：任务
		/// 关键词：过程节点，反馈日期，反馈人，工作内容
		/// </summary>
		ReceiptTurnToDoUnreceived = 11,

		/// <summary>
		/// 20.未创建事后总结催办
		/// 类型：通知
		/// 关键词：过程节点，反馈日期，反馈人，工作内容
		/// </summary>
		SummaryUnreceived = 20,

		/// <summary>
		/// 21.未创建事后总结催办(这是 SummaryUnreceived 的转发)
		/// 类型：任务
		/// 关键词：过程节点，反馈日期，反馈人，工作内容
		/// </summary>
		SummaryTurnToDoUnreceived = 21,

		/// <summary>
		/// 30.一般催办
		/// 类型：任务
		/// 关键词：通知主题，执行人，联系电话，时间，消息内容
		/// </summary>
		RemindUnreceived = 30, // 一般任务催办

		/// <summary>
		/// 40.工作流消息（下发、审批等）
		/// 类型：任务
		/// 关键词过于凌乱，请参考源代码
		/// </summary>
		Workflow = 40,

		/// <summary>
		/// 50.3 天未接收项目
		/// 类型：任务
		/// 关键词：项目编码，项目名称，项目阶段，下发时间，下发时间，判定是否重做超限，审批内容
		/// </summary>
		RemindThreeDayUnreceived = 50,

		/// <summary>
		/// 60 - 1.项目下发或打回 项目超限“逾期预警提醒”
		/// </summary>
		OverruleProject = 60,

		/// <summary>
		/// 61 - 2.项目变更打回 项目超限“逾期预警提醒”（二次变更）
		/// </summary>
		OverruleProjectChange = 61
	}
}
