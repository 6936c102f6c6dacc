namespace DrabeVex
{
	/// <summary>
	/// 文件上传类型
	/// </summary>
	public enum FileUploadType : int
	{
		/// <summary>
		/// 项目文件(下发文件、变更文件、下发重做、变更重做)
		/// </summary>
		Project = 0,

		/// <summary>
		/// 过程文件(过程调度、调度重做)
		/// </summary>
		Workflow = 10,

		/// <summary>
		/// 回执文件(项目回执、回执重做)
		/// </summary>
		Receipt = 20,

		/// <summary>
		/// 成果文件(成果提交)
		/// </summary>
		Deliverable = 30,
	}
}
