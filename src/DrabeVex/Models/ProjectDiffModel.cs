using NorvoRix.Diffs;
using NodaTime;
using System.ComponentModel;

namespace DrabeVex.Models;

using System.ComponentModel;

/// <summary>
/// Fields compared when a project changes; the Description text labels each field in the diff.
/// </summary>
public class ProjectDiffModel
{
    /// <summary>
    /// Puid has no Description and no DifferIgnore.
    /// </summary>
    public string Puid { get; set; }

    /// <summary>
    /// 项目名称
    /// </summary>
    [Description("项目名称")]
    public string Title { get; set; }

    /// <summary>
    /// 目标
    /// </summary>
    [Description("项目目标")]
    public string Target { get; set; }

    /// <summary>
    /// 项目级别
    /// </summary>
    [Description("项目等级")]
    [DifferIgnore]
    public string LevelName { get; set; }

    /// <summary>
    /// 项目级别
    /// </summary>
    [Description("项目等级")]
    public string LevelCode { get; set; }

    /// <summary>
    /// 项目类别
    /// </summary>
    [Description("项目类别")]
    [DifferIgnore]
    public string TypeName { get; set; }

    /// <summary>
    /// 项目类别
    /// </summary>
    [Description("项目类别")]
    public string TypeCode { get; set; }

    /// <summary>
    /// 业务分类
    /// </summary>
    [Description("业务分类")]
    [DifferIgnore]
    public string CategoryName { get; set; }

    /// <summary>
    /// 业务分类
    /// </summary>
    [Description("业务分类")]
    public string CategoryCode { get; set; }

    /// <summary>
    /// 完成时间
    /// </summary>
    [Description("完成时间")]
    public LocalDate FinalEndOn { get; set; }

    /// <summary>
    /// 责任单位
    /// </summary>
    [Description("责任单位")]
    [DifferIgnore]
    public string? AccountabilityUnit { get; set; }

    /// <summary>
    /// 责任单位
    /// </summary>
    [Description("责任单位")]
    public string AccountabilityUnitId { get; set; }

    /// <summary>
    /// 指令人
    /// </summary>
    [Description("指令人")]
    [DifferIgnore]
    public string Assigner { get; set; }

    /// <summary>
    /// 指令人
    /// </summary>
    [Description("指令人")]
    public string AssignerId { get; set; }

    /// <summary>
    /// 验收人
    /// </summary>
    [Description("验收人")]
    [DifferIgnore]
    public string Accepter { get; set; }

    /// <summary>
    /// 验收人
    /// </summary>
    [Description("验收人")]
    public string AccepterId { get; set; }

    /// <summary>
    /// 责任人
    /// </summary>
    [Description("责任人")]
    [DifferIgnore]
    public string PersonLiable { get; set; }

    /// <summary>
    /// 责任人
    /// </summary>
    [Description("责任人")]
    public string PersonLiableId { get; set; }

    /// <summary>
    /// 管理员
    /// </summary>
    [Description("管理员")]
    [DifferIgnore]
    public string Manager { get; set; }

    /// <summary>
    /// 管理员
    /// </summary>
    [Description("管理员")]
    public string ManageBy { get; set; }

    /// <summary>
    /// 交付物
    /// </summary>
    [Description("交付物")]
    public string Deliverable { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    [Description("备注")]
    public string Remark { get; set; }

    /// <summary>
    /// 验收标准
    /// </summary>
    [Description("验收标准")]
    public string Criteria { get; set; }

    /// <summary>
    /// 保密
    /// </summary>
    [Description("保密")]
    public bool IsSecret { get; set; }

    /// <summary>
    /// 决议项内容
    /// </summary>
    [Description("决议项内容")]
    public string Content { get; set; }

    /// <summary>
    /// 责任领导
    /// </summary>
    [Description("责任领导")]
    public string LeaderId { get; set; }

    /// <summary>
    /// 责任领导
    /// </summary>
    [Description("责任领导")]
    [DifferIgnore]
    public string Leader { get; set; }

    /// <summary>
    /// 项目来源
    /// </summary>
    [Description("项目来源")]
    public string FromSourceCode { get; set; }

    /// <summary>
    /// 第二责任人
    /// </summary>
    [Description("第二责任人")]
    [DifferIgnore]
    public string[] OtherPersonLiableNames { get; set; } = [];

    /// <summary>
    /// 第二责任人
    /// </summary>
    [Description("第二责任人")]
    public string[] OtherPersonLiableAccounts { get; set; } = [];

    /// <summary>
    /// 项目群
    /// </summary>
    [Description("项目群")]
    [DifferIgnore]
    public string[] GroupNames { get; set; } = [];

    /// <summary>
    /// 项目群
    /// </summary>
    [Description("项目群")]
    public string[] GroupCodes { get; set; } = [];
}
