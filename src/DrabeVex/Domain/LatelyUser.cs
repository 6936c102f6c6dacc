using System.ComponentModel;

using Dapper.Smoothie;

namespace DrabeVex.Domain;

/// <summary>
/// 最近查看的人员
/// </summary>
public class LatelyUser
{
    /// <summary>
    /// 常用用户账号
    /// </summary>
    [Description("常用用户账号")]
    [ExplicitKey]
    public string UserId { get; set; }

    /// <summary>
    /// 所属用户账号
    /// 这个字段涉及到个人空间权限验证
    /// 防止非法用户访问
    /// </summary>
    [Description("所属用户账号")]
    [ExplicitKey]
    public string BelongTo { get; set; }

    /// <summary>
    /// 最后使用时间
    /// </summary>
    [Description("最后使用时间")]
    public DateTime LatestUsedOn { get; set; }
}
