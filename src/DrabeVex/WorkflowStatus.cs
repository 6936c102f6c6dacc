namespace DrabeVex
{
    /// <summary>
    /// Admin-level states of a workflow, separate from its result.
    /// </summary>
    public enum WorkflowStatus
    {
        Normal = 0,

        /// <summary>
        /// 锁定流程
        /// </summary>
        Lock = 10,

        /// <summary>
        /// 替换审批人
        /// </summary>
        Replace = 20,

        /// <summary>
        /// 流程废弃
        /// </summary>
        Abandoned = 30
    }
}
