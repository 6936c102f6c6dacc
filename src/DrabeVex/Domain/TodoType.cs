using System.ComponentModel;

namespace DrabeVex.Domain;

/// <summary>
/// 待办类型
/// </summary>
public enum TodoType
{
    /// <summary>
    /// 默认
    /// </summary>
    [Description("默认")]
    None = 0,

    /// <summary>
    /// 待办
    /// </summary>
    [Description("待办")]
    Todo = 10,

    /// <summary>
    /// 待阅
    /// </summary>
    [Description("待阅")]
    ToRead = 20
}
