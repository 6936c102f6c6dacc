using System.ComponentModel;
using System.Dynamic;

using Dapper.Smoothie;

using DrabeVex.Data;

namespace DrabeVex.Domain;

/// <summary>
/// 页面模板
/// </summary>
[DisplayName("页面模板")]
public class PageContentInfo : EntityBase
{
    /// <summary>
    /// Key
    /// </summary>
    [ExplicitKey]
    [Description("类别 Key")]
    public string Key { get; set; }

    /// <summary>
    /// Type
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Data
    /// </summary>
    [Description("页面数据")]
    public ExpandoObject Data { get; set; }

    /// <summary>
    /// Description
    /// </summary>
    [Description("描述")]
    public string Description { get; set; }

    /// <summary>
    /// IsDeleted
    /// </summary>
    [Description("是否已删除")]
    public bool IsDeleted { get; set; }
}
