using System.ComponentModel;
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Shared user fields for add, update and upsert. Only UserId, Name, UserType, OrgName and
/// OrgFullPath are declared non-nullable, but they default to null and must be set by the caller.
/// IsDisabled is nullable, so an unset value is distinguishable from false. Some properties carry
/// Description attributes with display labels while others have only XML summaries. Password is
/// optional here and nothing in this model checks its length.
/// </summary>
public class UpsertUserModel : IUpsertUserModel, ICurrentUserId
{
    /// <summary>
    /// 头像
    /// </summary>
    public string? Avatar { get; set; }

    /// <summary>
    /// 用户账号
    /// </summary>
    public string UserId { get; set; } = null!;

    /// <summary>
    /// 姓名
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// 性别
    /// </summary>
    [Description("性别")]
    public string? Gender { get; set; }

    /// <summary>
    /// 身份证号
    /// </summary>
    public string? IdNumber { get; set; }

    /// <summary>
    /// 用户类型
    /// </summary>
    public string UserType { get; set; } = null!;

    /// <summary>
    /// 部门编码
    /// </summary>
    public string? OrgNumber { get; set; }

    /// <summary>
    /// 部门 全称
    /// </summary>
    public string OrgName { get; set; } = null!;

    /// <summary>
    /// 部门 简称
    /// </summary>
    public string? OrgShortName { get; set; }

    /// <summary>
    /// 学历
    /// </summary>
    [Description("学历")]
    public string? CertLevel { get; set; }

    /// <summary>
    /// 职位
    /// </summary>
    public string? Position { get; set; }

    /// <summary>
    /// 行政职务
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// 电子邮箱
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    /// 座机号码
    /// </summary>
    public string? Tel { get; set; }

    /// <summary>
    /// 手机号码
    /// </summary>
    public string? Mobile { get; set; }

    /// <summary>
    /// 账号状态
    /// </summary>
    public UserStatus UserStatus { get; set; }


    /// <summary>
    /// 部门全称路径
    /// </summary>
    public string OrgFullPath { get; set; } = null!;

    /// <summary>
    /// 工号
    /// </summary>
    public string? EmployeeNumber { get; set; }

    /// <summary>
    /// 直属上级
    /// </summary>
    [Description("直属上级")]
    public string? ManagerUserId { get; set; }

    /// <summary>
    /// 直属上级姓名
    /// </summary>
    public string? ManagerUserName { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    public string? Password { get; set; }

    /// <summary>
    /// 简介
    /// </summary>
    [Description("简介/描述")]
    public string? Description { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    [Description("备注")]
    public string? Remark { get; set; }

    /// <summary>
    /// 是否禁用
    /// </summary>
    public bool? IsDisabled { get; set; }

    /// <summary>
    /// The acting user is optional.
    /// </summary>
    public string? CurrentUserId { get; set; }
}

/// <summary>
/// Empty by default, so a request with no ids is an empty batch rather than a null reference.
/// </summary>
public class ResignUsersCommand : IRequest, ICurrentUserId
{
    public string? CurrentUserId { get; set; }
    public string[] UserIds { get; set; } = Array.Empty<string>();
}

/// <summary>
/// Disabled applies the same state to every listed account.
/// </summary>
public class DisabledUsersCommand : IRequest, ICurrentUserId
{
    public bool Disabled { get; set; }
    public string? CurrentUserId { get; set; }
    public string[] UserIds { get; set; } = Array.Empty<string>();
}
