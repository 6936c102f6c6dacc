using System.ComponentModel;

using Dapper.Smoothie;

namespace DrabeVex.Domain;

/// <summary>
/// 部门信息
/// </summary>
[Dapper.Smoothie.Table("organization_info")]
public class OrganizationInfoEntity : IOrganizationInfo
{
    /// <summary>
    /// 组织编号
    /// </summary>
    [ExplicitKey]
    [Description("组织编号")]
    public string OrgNumber { get; set; }

    /// <summary>
    /// 组织类型
    /// </summary>
    [Description("组织类型")]
    public string OrgType { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    [Description("类型")]
    public OrgType Type { get; set; }

    /// <summary>
    /// 组织状态
    /// </summary>
    [Description("组织状态")]
    public OrgStatus OrgStatus { get; set; }

    /// <summary>
    /// 部门名称
    /// 当前部门名称
    /// </summary>
    [Description("部门名称")]
    public string OrgName { get; set; }

    /// <summary>
    /// 组织全路径
    /// 父级组织架构使用 / 连接，最后为当前部门名称
    /// </summary>
    [Description("组织全路径")]
    public string OrgFullPath { get; set; }

    /// <summary>
    /// 父组织编号
    /// </summary>
    [Description("父组织编号")]
    public string ParentOrgNumber { get; set; }

    /// <summary>
    /// 组织简称
    /// </summary>
    [Description("组织简称")]
    public string OrgShortName { get; set; }

    /// <summary>
    /// 组织唯一名称
    /// 此名称用于与外部系统同步时的标识
    /// </summary>
    [Description("组织唯一名称")]
    public string OrgUniqueName { get; set; }

    /// <summary>
    /// 最后更新时间
    /// </summary>
    [Description("最后更新时间")]
    public DateTime? ModifyTime { get; set; }

    /// <summary>
    /// 最后同步时间
    /// </summary>
    [Description("最后同步时间")]
    public DateTime? LatestSyncTime { get; set; }

    /// <summary>
    /// 负责人账号
    /// </summary>
    [Description("负责人账号")]
    public string ManagerUserId { get; set; }

    /// <summary>
    /// 负责人姓名
    /// </summary>
    [Description("负责人姓名")]
    public string ManagerUserName { get; set; }

    /// <summary>
    /// 部门描述
    /// </summary>
    [Description("部门描述")]
    public string Description { get; set; }
}
