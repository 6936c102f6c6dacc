using NodaTime;
using System.ComponentModel;
using DrabeVex.Domain;

namespace DrabeVex.Models;

/// <summary>
/// 导出时使用的单元格样式名称
/// </summary>
public static class CellStyle
{
    /// <summary>
    /// 获取表头单元格样式
    /// </summary>
    public static readonly string HEAD = EnumHelper.GetDescription(CellStyleType.Header);

    /// <summary>
    /// 获取文本单元格样式
    /// </summary>
    public static readonly string TEXT = EnumHelper.GetDescription(CellStyleType.Text);

    /// <summary>
    /// 获取带边框文本单元格样式
    /// </summary>
    public static readonly string BORDER_TEXT = EnumHelper.GetDescription(CellStyleType.TextWithBorder);

    /// <summary>
    /// 获取数值样式
    /// </summary>
    public static readonly string NUMBER = EnumHelper.GetDescription(CellStyleType.Number);

    /// <summary>
    /// 获取数值样式(digital_01)
    /// </summary>
    public static readonly string DIGITAL_01 = EnumHelper.GetDescription(CellStyleType.Digital01);

    /// <summary>
    /// 获取数值样式(digital_02)
    /// </summary>
    public static readonly string DIGITAL_02 = EnumHelper.GetDescription(CellStyleType.Digital02);

    /// <summary>
    /// 获取负数值样式
    /// </summary>
    public static readonly string NEGATIVE_NUMBER = EnumHelper.GetDescription(CellStyleType.NegativeNumber);

    /// <summary>
    /// 获取负数值样式(digital_01)
    /// </summary>
    public static readonly string NEGATIVE_DIGITAL_01 = EnumHelper.GetDescription(CellStyleType.NegativeDigital01);

    /// <summary>
    /// 获取负数值样式(digital_02)
    /// </summary>
    public static readonly string NEGATIVE_DIGITAL_02 = EnumHelper.GetDescription(CellStyleType.NegativeDigital02);

    /// <summary>
    /// 获取百分比样式
    /// </summary>
    public static readonly string PERCENTAGE = EnumHelper.GetDescription(CellStyleType.Percentage);

    /// <summary>
    /// 获取百分比样式(percentage_01)
    /// </summary>
    public static readonly string PERCENTAGE_01 = EnumHelper.GetDescription(CellStyleType.Percentage01);

    /// <summary>
    /// 获取百分比样式(percentage_02)
    /// </summary>
    public static readonly string PERCENTAGE_02 = EnumHelper.GetDescription(CellStyleType.Percentage02);

    /// <summary>
    /// 获取负数百分比样式(percentage_01)
    /// </summary>
    public static readonly string NEGATIVE_PERCENTAGE_01 = EnumHelper.GetDescription(CellStyleType.NegativePercentage01);

    /// <summary>
    /// 获取负数百分比样式(percentage_02)
    /// </summary>
    public static readonly string NEGATIVE_PERCENTAGE_02 = EnumHelper.GetDescription(CellStyleType.NegativePercentage02);

    /// <summary>
    /// 获取日期样式
    /// </summary>
    public static readonly string DATE = EnumHelper.GetDescription(CellStyleType.Date);

    /// <summary>
    /// 获取中文格式的日期样式
    /// </summary>
    public static readonly string DATE_CN = EnumHelper.GetDescription(CellStyleType.DateCN);
}

/// <summary>
/// Dictionary entry. Rank sets the display order.
/// </summary>
public class KeyValueModel
{
    /// <summary>
    /// 字节key
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// 字典显示名称
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// 子节类型
    /// </summary>
    public int Type { get; set; }

    /// <summary>
    /// 字段显示顺序
    /// </summary>
    public int Rank { get; set; }
}

/// <summary>
/// MemoryStream whose Close can be suppressed. With AllowClose false, a writer that closes the
/// stream leaves it open and readable. Stream.Dispose goes through Close, so disposing is
/// suppressed as well; set AllowClose back to true before the final dispose.
/// </summary>
public class NPOIMemoryStream : MemoryStream
{
    public NPOIMemoryStream()
    {
        AllowClose = true;
    }

    public bool AllowClose { get; set; }

    public override void Close()
    {
        // When AllowClose is false, the call is a no-op and the buffer stays usable.
        if (AllowClose)
        {
            base.Close();
        }
    }
}

/// <summary>
/// One task row for reports and export. Members marked Write(false) are computed or transient and
/// are not written back.
/// </summary>
public class ProjectReport
{
    [Dapper.Smoothie.Key]
    public long Id { get; set; }

    /// <summary>
    /// 编号
    /// </summary>
    public string No { get; set; }

    public string Puid { get; set; }

    /// <summary>
    /// 层级
    /// </summary>
    public int Level { get; set; }

    public bool IsNeedReceipt { get; set; }

    public ProjectShowStatus ShowStatus { get; set; }

    public long AncestorId { get; set; }

    public string ParentPuid { get; set; }

    /// <summary>
    /// 父级任务类型编码
    /// </summary>
    public string AncestorTypeCode { get; set; }

    /// <summary>
    /// 父级任务名称
    /// </summary>
    public string AncestorTitle { get; set; }

    public string AncestorMeetingTitle { get; set; }

    public string AncestorResponsibleUserId { get; set; }

    public string AncestorResponsibleUserName { get; set; }

    /// <summary>
    /// 父任务状态
    /// </summary>
    public ProjectStatus AncestorStatus { get; set; }

    public string Title { get; set; }

    public string Content { get; set; }

    /// <summary>
    /// 任务类型编码
    /// </summary>
    public string TypeCode { get; set; }

    /// <summary>
    /// 任务类型
    /// </summary>
    public string TypeName { get; set; }

    /// <summary>
    /// Matched by exact type name text, so renaming that type name changes this result.
    /// </summary>
    [Dapper.Smoothie.Write(false)]
    public bool IsProcessScheule => this.TypeName == "过程调度";

    /// <summary>
    /// 任务状态
    /// </summary>
    public ProjectStatus Status { get; set; }

    /// <summary>
    /// 任务灯显示类型
    /// </summary>
    public ProjectShowStatus Light { get; set; }

    /// <summary>
    /// 等级编码
    /// </summary>
    public string LevelCode { get; set; }

    /// <summary>
    /// 等级名称
    /// </summary>
    public string LevelName { get; set; }

    /// <summary>
    /// 类别编码
    /// </summary>
    public string CategoryCode { get; set; }

    /// <summary>
    /// 类别
    /// </summary>
    public string CategoryName { get; set; }

    /// <summary>
    /// 任务分组编码
    /// </summary>
    public string[] GroupCodes { get; set; }

    /// <summary>
    /// 任务组（标段）
    /// </summary>
    public string[] GroupNames { get; set; }

    /// <summary>
    /// 任务目标
    /// </summary>
    public string Target { get; set; }

    /// <summary>
    /// 任务回执补充说明
    /// </summary>
    public string ReceiptExplain { get; set; }

    /// <summary>
    /// 任务下发时间
    /// </summary>
    public DateTime? IssuedOn { get; set; }

    /// <summary>
    /// 任务创建时间
    /// </summary>
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// 任务完成回执（提交和批示）时间
    /// </summary>
    public DateTime? ReceiptedOn { get; set; }

    /// <summary>
    /// 任务实际完成时间
    /// </summary>
    public DateTime? ActualEndOn { get; set; }

    /// <summary>
    /// 任务目标完成时间
    /// </summary>
    public LocalDate? TargetEndTime { get; set; }

    /// <summary>
    /// 是否延期
    /// </summary>
    public bool IsDelay { get; set; }

    /// <summary>
    /// 延期完成时限
    /// </summary>
    public LocalDate? DelayEndTime { get; set; }

    /// <summary>
    /// 任务的最终目标完成时间
    /// </summary>
    public LocalDate FinalEndOn { get; set; }

    /// <summary>
    /// 任务负责人 id
    /// </summary>
    public string? ResponsibleUserId { get; set; }

    /// <summary>
    /// 任务负责人姓名
    /// </summary>

    public string? ResponsibleUserName { get; set; }

    /// <summary>
    /// 任务负责人所属部门编码
    /// </summary>
    public string? ResponsibleOrgNumber { get; set; }

    /// <summary>
    /// 任务负责人所属部门名称
    /// </summary>
    public string? ResponsibleOrgName { get; set; }

    /// <summary>
    /// 任务指派人用户Id
    /// </summary>
    public string AssignerId { get; set; }

    /// <summary>
    /// 任务指派人姓名
    /// </summary>
    public string AssignerName { get; set; }

    /// <summary>
    /// 任务接收人用户Id
    /// </summary>
    public string AccepterId { get; set; }

    /// <summary>
    /// 任务接收人姓名
    /// </summary>
    public string AccepterName { get; set; }

    /// <summary>
    /// 责任领导 Id
    /// </summary>
    public string? LeaderId { get; set; }

    /// <summary>
    /// 责任领导姓名 
    /// </summary>
    public string? LeaderName { get; set; }

    /// <summary>
    /// 来源编码
    /// </summary>
    public string? FromSourceCode { get; set; }

    public AuditStatus AuditStatus { get; set; }

    public string ReceiptUserId { get; set; }

    public string ReceiptUserName { get; set; }

    public string ReceiptUserOrgFullPath { get; set; }

    /// <summary>
    /// 当前待审批的用户Id
    /// </summary>
    public string? CurrentAuditUserId { get; set; }

    /// <summary>
    /// 当前待审批的用户名称
    /// </summary>
    public string? CurrentAuditUserName { get; set; }

    /// <summary>
    /// 任务经理的用户Id
    /// </summary>
    public string? ManagerId { get; set; }

    /// <summary>
    /// 任务经理名称
    /// </summary>
    public string? ManagerName { get; set; }

    /// <summary>
    /// 所属部门编号
    /// </summary>
    public string? ManagerOrgNumber { get; set; }

    /// <summary>
    /// 所属部门名称
    /// </summary>
    public string? ManagerOrgName { get; set; }

    /// <summary>
    /// 任务表单创建的用户Id
    /// </summary>
    public string? CreatedById { get; set; }

    /// <summary>
    /// 任务表单创建的用户名称
    /// </summary>
    public string? CreatedByName { get; set; }

    /// <summary>
    /// 延期申请时间
    /// </summary>
    public DateTime? DelayApplyOn { get; set; }

    /// <summary>
    /// 延期批准时间
    /// </summary>
    public DateTime? DelayApprovalOn { get; set; }

    /// <summary>
    /// 延期次数
    /// </summary>
    public int DelayTimes { get; set; }

    /// <summary>
    /// 管理员
    /// </summary>
    public string? FlowManagerId { get; set; }

    /// <summary>
    /// 管理员
    /// </summary>
    [Description("管理员")]
    public string? FlowManagerName { get; set; }

    public string? FlowManagerRemark { get; set; }

    /// <summary>
    /// 任务的验收人
    /// </summary>
    public string? FlowAccepterId { get; set; }

    /// <summary>
    /// 验收人
    /// </summary>
    [Description("验收人")]
    public string? FlowAccepterName { get; set; }

    public string? FlowAccepterRemark { get; set; }

    public string? FlowAssignerId { get; set; }

    /// <summary>
    /// 指令人
    /// </summary>
    [Description("指令人")]
    public string? FlowAssignerName { get; set; }

    public string? FlowAssignerRemark { get; set; }

    public string? FlowApproverId { get; set; }

    public string? FlowApproverName { get; set; }

    /// <summary>
    /// 批准人意见
    /// </summary>
    [Description("批准人意见")]
    public string? FlowApproverRemark { get; set; }

    /// <summary>
    /// 验收评分
    /// </summary>
    public int? Score { get; set; }

    /// <summary>
    /// 过程调度信息
    /// </summary>
    [Description("过程调度信息")]
    public string? Summary { get; set; }

    /// <summary>
    /// 任务表单变更状态
    /// </summary>
    public string? ChangeStatus { get; set; }

    /// <summary>
    /// 任务备注
    /// </summary>
    public string? Remark { get; set; }

    /// <summary>
    /// 与回执表单Id
    /// </summary>
    public string? ReceiptWorkflowId { get; set; }

    /// <summary>
    /// 下发表单Id
    /// </summary>
    public string? IssueWorkflowId { get; set; }

    /// <summary>
    /// 过程调度
    /// </summary>
    public List<ProjectReport> ScheduleInfos { get; set; }

    public WorkflowSteps Flow { get; set; }

    /// <summary>
    /// 过程调度
    /// </summary>
    public string ScheduleRemark { get; set; }

    /// <summary>
    /// Transient flag that is never persisted.
    /// </summary>
    [Dapper.Smoothie.Write(false)]
    public bool IsMatch { get; set; }

    public string[] OtherPersonLiableAccounts { get; set; } = [];

    public string[] OtherPersonLiableNames { get; set; } = [];

    /// <summary>
    /// Flow status label for export. The checks run in order: tasks that need no receipt are
    /// labelled as such whatever their status; process-schedule tasks use the audit status
    /// description; all others map from Status.
    /// </summary>
    public string GetFlowStatus()
    {
        if (!this.IsNeedReceipt)
        {
            return "免回执";
        }

        // Process-schedule tasks track their progress through AuditStatus, not ProjectStatus.
        if (this.TypeName == "过程调度")
        {
            return EnumHelper.GetDescription(this.AuditStatus);
        }

        // Several internal statuses collapse into one of the same labels used by the search status
        // filter. Any status not listed returns "--".
        switch (this.Status)
        {
            case ProjectStatus.Canceled: return "取消";
            case ProjectStatus.Created:
            case ProjectStatus.Sent:
            case ProjectStatus.ProjectExamining: return "未下发";
            case ProjectStatus.ProjectPassed:
            case ProjectStatus.TurnToDo:
            case ProjectStatus.Change:
            case ProjectStatus.Changed: return "未接收";
            case ProjectStatus.Received:
            case ProjectStatus.TurnToDoReceived:
            case ProjectStatus.Changing: return "未提交";
            case ProjectStatus.DelayExaming:
            case ProjectStatus.CancelExaming:
            case ProjectStatus.Submitted:
            case ProjectStatus.ReceiptExamining: return "流程中";
            case ProjectStatus.Completed: return "已完成";
            default: return "--";
        }
    }
}

/// <summary>
/// 任务管理的扩展方法
/// </summary>
public static class ProjectReportExtensitions
{
    /// <summary>
    /// 任务状态的CSS样式
    /// </summary>
    public static string GetCSS(this ProjectShowStatus light)
    {
        // Returns an inline font colour for a light state, or an empty string for any state not
        // listed.
        switch (light)
        {
            case ProjectShowStatus.Completed:
                return "font-color:green;";
            case ProjectShowStatus.DelayCompleted:
                return "font-color:green;";
            case ProjectShowStatus.Delay:
                return "font-color:gold;";
            case ProjectShowStatus.UnCompleted:
                return "font-color:red;";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 将可空的 DateTime 对象转换为具有指定格式的字符串表示形式。
    /// </summary>
    /// <param name="time">可空的 DateTime 对象</param>
    /// <param name="format">日期时间格式字符串，默认为 "yyyy-MM-dd"</param>
    /// <returns>指定格式的字符串表示形式；如果时间为 null，则返回空字符串</returns>
    public static string ToDateString(this DateTime? time, string format = "yyyy-MM-dd")
    {
        // A null time yields an empty string instead of throwing. Example: null gives "", and
        // 2024-03-05 with the default format gives "2024-03-05".
        if (!time.HasValue)
        {
            return string.Empty;
        }

        return time.Value.ToString(format);
    }
}
