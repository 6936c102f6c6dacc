using DrabeVex.Domain;
using NodaTime;
using System;
using System.ComponentModel;

namespace DrabeVex.Models;

/// <summary>
/// 任务数据类
/// </summary>
public class TaskInfoModel
{
    /// <summary>
    /// 任务 ID
    /// </summary>
    [Description("任务 ID")]
    public string Id { get; set; }

    /// <summary>
    /// 待办ID
    /// </summary>
    [Description("待办ID")]
    public string? TodoId { get; set; }

    /// <summary>
    /// 任务名称
    /// </summary>
    [Description("任务名称")]
    public string Name { get; set; }

    /// <summary>
    /// 任务状态
    /// </summary>
    [Description("任务状态")]
    public TaskInfoStatus Status { get; set; }

    /// <summary>
    /// 任务状态名称
    /// </summary>
    [Description("任务状态名称")]
    public string StatusName { get; set; }

    /// <summary>
    /// 任务类型
    /// </summary>
    [Description("任务类型")]
    public TaskInfoType Type { get; set; }

    /// <summary>
    /// 任务类型名称
    /// </summary>
    [Description("任务类型名称")]
    public string TypeName { get; set; }

    /// <summary>
    /// 审批单 ID
    /// </summary>
    [Description("审批单 ID")]
    public string AuditId { get; set; }

    /// <summary>
    /// AuditCode has no Description label, unlike the fields around it.
    /// </summary>
    public string AuditCode { get; set; }

    /// <summary>
    /// 审批状态
    /// </summary>
    [Description("审批状态")]
    public AuditStatus AuditStatus { get; set; }

    /// <summary>
    /// 审批状态名称
    /// </summary>
    [Description("审批状态名称")]
    public string AuditStatusName { get; set; }

    /// <summary>
    /// 项目编码
    /// </summary>
    [Description("项目编码")]
    public string[] Tags { get; set; }

    /// <summary>
    /// 任务来源
    /// </summary>
    [Description("任务来源")]
    public string FromSource { get; set; }

    /// <summary>
    /// 目标要求
    /// </summary>
    [Description("目标要求")]
    public string TargetRequirements { get; set; }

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
    public string CurrentProcessPerson { get; set; }

    /// <summary>
    /// 当前处理人姓名
    /// </summary>
    [Description("当前处理人姓名")]
    public string CurrentProcessPersonName { get; set; }

    /// <summary>
    /// 回执说明
    /// </summary>
    [Description("回执说明")]
    public string ReceiptRemark { get; set; }

    /// <summary>
    /// IsSecret has no Description label.
    /// </summary>
    public bool IsSecret { get; set; }

    /// <summary>
    /// 详情页 URL
    /// </summary>
    [Description("详情页 URL")]
    public string Url => GetTaskUrl(this.AuditType, AuditId);

    /// <summary>
    /// Flow tasks link to the approval page; every other type links to the to-do page.
    /// </summary>
    public string GetTaskUrl(AuditType auditType, string auditId)
    {
        if (Type is TaskInfoType.Flow)
        {
            return PageUrl.GetTaskApprovalUrl(auditType, auditId);
        }
        return PageUrl.GetTaskTodoUrl(auditType, auditId);
    }

    /// <summary>
    /// 创建人
    /// </summary>
    [Description("创建人")]
    public string CreatedBy { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    [Description("创建时间")]
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// 审批类型
    /// </summary>
    [Description("审批类型")]
    public AuditType AuditType { get; set; }

    /// <summary>
    /// 审批类型
    /// </summary>
    [Description("审批状态")]
    public string AuditTypeName => EnumHelper.GetDescription(AuditType);

    /// <summary>
    /// Per-user button flags; not filled by this class.
    /// </summary>
    public WorkflowActions Actions { get; set; }

    public string ProjectPuid { get; set; }

    public ReceiptCompleteType? CompleteType { get; set; }

    public bool IsConnected { get; set; }

    public ConnectReceiptType ConnectType { get; set; }

    public string? ConnectReceiptUrl { get; set; }

    /// <summary>
    /// 任务类型
    /// </summary>
    [Description("任务类型")]
    public string ProjectTypeName { get; set; }
}
