using Dapper.Smoothie;

using DrabeVex.Data;

namespace DrabeVex.Domain;

/// <summary>
/// 系统配置
/// </summary>
public class ConfigInfo : EntityBaseWithModified
{
    /// <summary>
    /// ID
    /// </summary>
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// Key
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    public ConfigType Type { get; set; }

    /// <summary>
    /// 顺序
    /// </summary>
    public int Rank { get; set; }

    /// <summary>
    /// 值
    /// </summary>
    public virtual string Content { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 是否已禁用
    /// </summary>
    public bool IsDisabled { get; set; }
}
