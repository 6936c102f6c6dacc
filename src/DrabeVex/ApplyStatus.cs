namespace DrabeVex
{
	/// <summary>
	/// 记录申请状态。
	/// 流程：草稿阶段只有创建记录 Created；当别人看到后，处理中 Submited。处理结果：Passed 或 Overrule；临时搁置记录为：Canceled。
	/// 声明：在处理结果出来之后，禁止记录数据，防止作弊，例如打分结果公布后，打分人无法再打分（除非管理员驳回重新评分）。
	/// </summary>
	public enum ApplyStatus
	{
		/// <summary>
		/// Canceled is 0, so it is also the default value of an ApplyStatus that was never set.
		/// </summary>
		Canceled = 0,
		Created = 10,
		Submited = 20,
		Examining = 30,
		Passed = 40,
		Overrule = 50
	}
}
