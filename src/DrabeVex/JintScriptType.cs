using System.ComponentModel;
using DrabeVex.Domain;

namespace DrabeVex;

/// <summary>
/// The explicit values 0 and 10 may be stored, so changing them would alter what saved values mean.
/// </summary>
public enum JintScriptType
{
    /// <summary>
    /// 消息订阅
    /// </summary>
    [Description("消息订阅")]
    EventConsumer = 0,

    /// <summary>
    /// 定时任务
    /// </summary>
    [Description("定时任务")]
    Job = 10,
}
