using Dapper.Smoothie;

using DrabeVex.Security;


namespace DrabeVex.Domain;



/// <summary>
/// The UserPermission class.
/// </summary>
public class UserPermission : IPermissionEntry
{
    /// <summary>
    /// 获取或设置用户 ID。
    /// </summary>
    [ExplicitKey]
    public string UserId { get; set; } = null!;


    /// <summary>
    /// 获取或设置权限项。
    /// </summary>
    [ExplicitKey]
    public PermissionKind Kind { get; set; }


    /// <summary>
    /// 获取或设置权限值。
    /// </summary>
    /// <remarks>根据位运算，可以支持某个权限项下的多种组合情况。</remarks>
    public int Value { get; set; }


    /// <summary>
    /// 获取或设置最后修改该权限的时间。
    /// </summary>
    public DateTime LatestUpdateOn { get; set; }
}
