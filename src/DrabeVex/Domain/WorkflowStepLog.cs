using System.ComponentModel;

using Dapper.Smoothie;

using DrabeVex.Data;


namespace DrabeVex.Domain;



/// <summary>
/// 工作流节点处理流程。
/// </summary>
public class WorkflowStepLog
{
    #region Properties.
    /// <summary>
    /// 审批日志 ID。
    /// </summary>
    [Key]
    [Description("审批日志 ID")]
    public int Id { get; set; }


    /// <summary>
    /// 审批 ID。
    /// </summary>
    [Description("审批记录 ID")]
    public string AuditId { get; set; } = null!;


    /// <summary>
    /// 节点 ID。
    /// </summary>
    [Description("节点ID")]
    public string StepId { get; set; } = null!;


    /// <summary>
    /// 节点名称。
    /// </summary>
    [Description("节点名称")]
    public string StepName { get; set; } = null!;


    /// <summary>
    /// 所在节点开始处理时间。
    /// </summary>
    [Description("节点开始事件")]
    public DateTime? StartOn { get; set; }


    /// <summary>
    /// 节点处理结束时间。
    /// </summary>
    [Description("节点结束事件")]
    public DateTime? EndOn { get; set; }


    /// <summary>
    /// 备注。
    /// </summary>
    [Description("备注")]
    public string? Remark { get; set; }
    #endregion
}
