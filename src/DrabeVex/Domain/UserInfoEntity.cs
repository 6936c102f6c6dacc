using System.ComponentModel;

using Dapper.Smoothie;


namespace DrabeVex.Domain;



/// <summary>
/// The UserInfo database/domain.
/// </summary>
/// <remarks><see cref="UserInfo"/>是多个系统数据的集合，存在冗余。</remarks>
[Table("user_info")]
public class UserInfoEntity : IUserInfo
{
    /// <inheritdoc/>
    public string? Avatar { get; set; }


    /// <summary>
    /// 账号; or <see cref="UserInfo.Account"/>。
    /// </summary>
    [ExplicitKey]
    [Description("账号")]
    public string UserId { get; set; } = null!;


    /// <summary>
    /// 姓名。
    /// </summary>
    [Description("姓名")]
    public string Name { get; set; } = null!;


    /// <summary>
    /// 邮箱。
    /// </summary>
    [Description("邮箱")]
    public string? Email { get; set; }


    /// <summary>
    /// 证件号码 or <see cref="UserInfo.IdNum"/>。
    /// </summary>
    [Description("证件号码")]
    public string? IdNumber { get; set; }


    /// <summary>
    /// 用户类型 or <see cref="UserInfo.PersonType"/>。
    /// </summary>
    [Description("用户类型")]
    public string? UserType { get; set; }


    /// <summary>
    /// 用户状态。
    /// </summary>
    [Description("用户状态")]
    public UserStatus UserStatus { get; set; }


    /// <summary>
    /// 性别（男、女）。
    /// </summary>
    [Description("性别（男、女）")]
    public string? Gender { get; set; }


    /// <summary>
    /// 手机号。
    /// </summary>
    [Description("手机号")]
    public string? Mobile { get; set; }


    /// <summary>
    /// 员工编号， or <see cref="UserInfo.EmployeeID"/>。
    /// </summary>
    [Description("员工编号")]
    public string EmployeeNumber { get; set; } = null!;


    /// <summary>
    /// 所在组织编号 or <see cref="UserInfo.OrgCode"/>。
    /// </summary>
    [Description("所在组织编号")]
    public string? OrgNumber { get; set; }


    /// <summary>
    /// 所在部门名称 or <see cref="UserInfo.OrgName"/>
    /// </summary>
    [Description("所在部门名称")]
    public string? OrgName { get; set; }


    /// <summary>
    /// 所在组织全路径 or <see cref="UserInfo.OrgPath"/>
    /// </summary>
    [Description("所在组织全路径")]
    public string? OrgFullPath { get; set; }


    /// <summary>
    /// 最后更新时间 or <see cref="UserInfo.WriteDate"/>。
    /// </summary>
    [Description("最后更新时间")]
    public DateTime? ModifyTime { get; set; }


    /// <summary>
    /// 最后同步时间 or <see cref="UserInfo.SyncDate"/>。
    /// </summary>
    [Description("最后同步时间")]
    public DateTime? LatestSyncTime { get; set; }


    /// <summary>
    /// 职位 or <see cref="UserInfo.PositionName"/>。
    /// </summary>
    [Description("职位")]
    public string? Title { get; set; }


    /// <summary>
    /// 管理层级 or <see cref="UserInfo.ManageLevel"/>。
    /// </summary>
    [Description("管理层级")]
    public string? ManagementLevel { get; set; }


    /// <summary>
    /// 职级 or <see cref="UserInfo.LaborRank"/>。
    /// </summary>
    [Description("职级")]
    public string? CertLevel { get; set; }


    /// <summary>
    /// 岗位名称 or <see cref="UserInfo.JobName"/>。
    /// </summary>
    [Description("岗位名称")]
    public string? Position { get; set; }


    /// <summary>
    /// 办公电话 or <see cref="UserInfo.OfficePhone"/>。
    /// </summary>
    [Description("办公电话")]
    public string? Tel { get; set; }


    /// <summary>
    /// 所在组织简称 or <see cref="UserInfo.OrgShortName"/>。
    /// </summary>
    [Description("所在组织简称")]
    public string? DepartmentName { get; set; } = null!;


    /// <summary>
    /// 拍序号 or <see cref="UserInfo.Ordid"/>。
    /// </summary>
    [Description("拍序号")]
    public string? Order { get; set; }


    /// <summary>
    /// 直属领导的用户账号 or <see cref="UserInfo.MgrID"/>。
    /// </summary>
    [Description("直属领导的用户账号")]
    public string? ManagerUserId { get; set; }


    /// <summary>
    /// 直属领导的用户姓名 or <see cref="UserInfo.MgrName"/>。
    /// </summary>
    [Description("直属领导的用户姓名")]
    public string? ManagerUserName { get; set; }


    /// <summary>
    /// 简介/描述 or <see cref="UserInfo.Description"/>。
    /// </summary>
    [Description("简介/描述")]
    public string? Description { get; set; }


    /// <summary>
    /// 备注 or <see cref="UserInfo.Remark"/>。
    /// </summary>
    [Description("备注")]
    public string? Remark { get; set; }


    /// <summary>
    /// 用户角色。
    /// </summary>
    [Description("用户角色")]
    public string[] Roles { get; set; } = ["staff"];


    /// <summary>
    /// 是否停用; or <see cref="UserInfo.Stopflag"/>。
    /// </summary>
    [Write(false)]
    public bool IsDisabled { get; set; }


    /// <summary>
    /// 所在组织简称 or <see cref="UserInfo.OrgShortName"/>。
    /// </summary>
    [Write(false)]
    public string? OrgShortName { get; set; }


    /// <summary>
    /// 邮箱。
    /// </summary>
    public string? EmailId { get; set; }
}
