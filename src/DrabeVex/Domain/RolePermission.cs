using System.ComponentModel;

using Dapper.Smoothie;

using DrabeVex.Security;

namespace DrabeVex.Domain;

/// <summary>
/// 角色的权限管理
/// </summary>
public class RolePermission : IPermissionEntry
{
    /// <summary>
    /// 角色
    /// </summary>
    [ExplicitKey]
    [Description("角色")]
    public string Role { get; set; }

    /// <summary>
    /// 权限类型
    /// </summary>
    [ExplicitKey]
    [Description("权限类型")]
    public PermissionKind Kind { get; set; }

    /// <summary>
    /// 权限值
    /// </summary>
    [Description("权限值")]
    public int Value { get; set; }

    /// <summary>
    /// 最后更新时间
    /// </summary>
    [Description("最后更新时间")]
    public DateTime LatestUpdateOn { get; set; }
}
