using System.ComponentModel;

namespace DrabeVex.Domain;

public enum ChatType
{
    /// <summary>
    /// 发起沟通
    /// </summary>
    [Description("沟通")] Initiate = 10,

    /// <summary>
    /// 回复沟通
    /// </summary>
    [Description("回复")] Reply = 20
}

/// <summary>
/// Started is zero, so a new chat with no status set counts as in progress.
/// </summary>
public enum ChatStatus
{
    /// <summary>
    /// 沟通中
    /// </summary>
    [Description("沟通中")] Started = 0,

    /// <summary>
    /// 已经结束
    /// </summary>
    [Description("已结束")] Done = 10,

    /// <summary>
    /// 已经取消
    /// </summary>
    [Description("已取消")] Cancelled = 20
}
