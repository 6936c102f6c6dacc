using System.ComponentModel;

using Dapper.Smoothie;

namespace DrabeVex.Domain;

/// <summary>
/// 角色
/// </summary>
public class RoleInfo
{
    /// <summary>
    /// ID
    /// </summary>
    [ExplicitKey]
    [Description("角色 Key")]
    public string Key { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    [Description("名称")]
    public string Name { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    [Description("描述")]
    public string Description { get; set; }

    /// <summary>
    /// 是否可删除
    /// </summary>
    [Description("是否可删除")]
    public bool CanDelete { get; set; }

    /// <summary>
    /// 等级
    /// </summary>
    public int Rank { get; set; }
}
