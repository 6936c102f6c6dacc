using System.ComponentModel;

using Dapper.Smoothie;

using DrabeVex.Data;

using NodaTime;

namespace DrabeVex.Domain;

/// <summary>
/// 任务信息
/// </summary>
public class TaskInfo : EntityBase
{
    /// <summary>
    /// Id
    /// </summary>
    [ExplicitKey]
    [Description("任务 ID")]
    public string Id { get; set; }

    /// <summary>
    /// 待办ID
    /// </summary>
    [Description("待办ID")]
    public string TodoId { get; set; }

    /// <summary>
    /// 任务名称
    /// </summary>
    [Description("任务名称")]
    public string Name { get; set; }

    /// <summary>
    /// 任务状态
    /// 已发布 - 当前是否有进行中的流程流
    /// 已终止 - 手动归档
    /// </summary>
    [Description("任务状态")]
    public TaskInfoStatus Status { get; set; }

    /// <summary>
    /// 任务状态名称
    /// </summary>
    [Write(false)]
    [Description("任务状态名称")]
    public string StatusName => Status.GetDescription();

    /// <summary>
    /// 任务类型
    /// </summary>
    [Description("任务类型")]
    public TaskInfoType Type { get; set; }

    /// <summary>
    /// 任务类型名称
    /// </summary>
    [Write(false)]
    [Description("任务类型名称")]
    public string TypeName => Type.GetDescription();

    /// <summary>
    /// 审批单 ID
    /// </summary>
    [Description("审批单 ID")]
    public string? AuditId { get; set; }

    /// <summary>
    /// This has no description, unlike the fields around it.
    /// </summary>
    public string? AuditCode { get; set; }

    /// <summary>
    /// 审批状态
    /// </summary>
    [Description("审批状态")]
    public AuditStatus AuditStatus { get; set; }

    /// <summary>
    /// 审批类型
    /// </summary>
    [Description("审批类型")]
    public AuditType AuditType { get; set; }

    /// <summary>
    /// 审批类型名称
    /// </summary>
    [Write(false)]
    [Description("审批状态")]
    public string AuditTypeName => this.AuditType.GetDescription();

    /// <summary>
    /// 审批状态名称
    /// </summary>
    [Write(false)]
    [Description("审批状态名称")]
    public string AuditStatusName => this.AuditStatus.GetDescription();

    /// <summary>
    /// 任务来源
    /// </summary>
    [Description("任务来源")]
    public string? FromSource { get; set; }

    /// <summary>
    /// 目标要求
    /// </summary>
    [Description("目标要求")]
    public string? TargetRequirements { get; set; }

    /// <summary>
    /// 结束日期
    /// </summary>
    [Description("结束日期")]
    public LocalDate? EndTime { get; set; }

    /// <summary>
    /// 状态灯
    /// </summary>
    [Description("状态灯")]
    public ProjectShowStatus Light { get; set; }

    /// <summary>
    /// 责任人
    /// </summary>
    [Description("责任人")]
    public string ResponsiblePerson { get; set; }

    /// <summary>
    /// 责任人姓名
    /// </summary>
    [Description("责任人姓名")]
    public string ResponsiblePersonName { get; set; }

    /// <summary>
    /// 当前处理人
    /// </summary>
    [Description("当前处理人")]
    public string? CurrentProcessPerson { get; set; }

    /// <summary>
    /// 当前处理人姓名
    /// </summary>
    [Description("当前处理人姓名")]
    public string? CurrentProcessPersonName { get; set; }

    /// <summary>
    /// 回执说明
    /// </summary>
    [Description("回执说明")]
    public string? ReceiptRemark { get; set; }

    /// <summary>
    /// 详情页 URL
    /// </summary>
    [Description("详情页 URL")]
    public string? Url { get; set; }

    /// <summary>
    /// 是否已删除
    /// </summary>
    [Description("是否已删除")]
    public bool IsDeleted { get; set; } = false;

    /// <summary>
    /// 处理中
    /// </summary>
    [Description("处理中")]
    public bool IsProcessing { get; set; } = false;

    /// <summary>
    /// 最近的任务单
    /// </summary>
    [Description("最近的任务单")]
    public bool IsLatest { get; set; } = true;
}
