using Dapper.Smoothie;

namespace DrabeVex.Domain;

/// <summary>
/// 短链信息
/// </summary>
public class JumpUrl
{
    /// <summary>
    /// ID
    /// </summary>
    [ExplicitKey]
    public string Id { get; set; }

    /// <summary>
    /// 目标地址
    /// </summary>
    public string TargetUrl { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    public JumpType Type { get; set; }

    /// <summary>
    /// 访问数
    /// </summary>
    public int ViewCount { get; set; }

    /// <summary>
    /// 最后访问时间
    /// </summary>
    public DateTime? ModifiedOn { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 描述信息
    /// </summary>
    public string Description { get; set; }
}
