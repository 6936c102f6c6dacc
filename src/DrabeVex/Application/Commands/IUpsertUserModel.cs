/*
 * Declares the user fields an upsert carries, on top of ICurrentUserId, grouped into basic,
 * organization and contact regions. Almost every member is nullable, so a caller can leave any of
 * them unset. UserStatus is the only non-nullable member, so it always holds a value, which is the
 * enum default when nothing is assigned.
 */
using System.ComponentModel;
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;

namespace DrabeVex.Application.Commands;

public interface IUpsertUserModel : ICurrentUserId
{
    string? Avatar { get; set; }

    #region 基本

    /// <summary>
    /// UI里要求用户输入一个唯一的账号
    /// </summary>
    string? UserId { get; set; }

    string? Name { get; set; }

    string? IdNumber { get; set; }

    /// <summary>
    /// Plain string rather than an enum, so any text is accepted here.
    /// </summary>
    string? UserType { get; set; }

    #endregion 基本

    #region 组织

    /// <summary>
    /// 组织架构
    /// </summary>
    string? OrgNumber { get; set; }

    /// <summary>
    /// 组织名
    /// </summary>
    string? OrgName { get; set; }

    /// <summary>
    /// 组织简称
    /// </summary>
    string? OrgShortName { get; set; }

    /// <summary>
    /// 学历
    /// 本科/专科/高中/初中
    /// </summary>
    [Description("学历")]
    string? CertLevel { get; set; }

    /// <summary>
    /// Position and Title are both free strings with no declared link to the org fields above.
    /// </summary>
    string? Position { get; set; }

    string? Title { get; set; }

    #endregion 组织

    #region 联系方式

    string? Email { get; set; }
    string? Tel { get; set; }
    string? Mobile { get; set; }

    #endregion 联系方式

    /// <summary>
    /// 性别 1 男 2 女
    /// </summary>
    [Description("性别")]
    string? Gender { get; set; }

    /// <summary>
    /// 人员状态
    /// </summary>
    UserStatus UserStatus { get; set; }

    /// <summary>
    /// 当前用户所属组织的数字序列 1.1.2.3
    /// </summary>
    string? OrgFullPath { get; set; }

    /// <summary>
    /// 员工工号
    /// </summary>
    string? EmployeeNumber { get; set; }

    /// <summary>直属上级</summary>
    [Description("直属上级")]
    string? ManagerUserId { get; set; }

    /// <summary>
    /// Stands beside ManagerUserId, but nothing here ties the name to the id, so each must be set
    /// on its own.
    /// </summary>
    string? ManagerUserName { get; set; }
    string? Password { get; set; }
    string? Description { get; set; }
    string? Remark { get; set; }
    /// <summary>
    /// Nullable bool, so "not given" (null) is distinct from an explicit false.
    /// </summary>
    bool? IsDisabled { get; set; }
}
