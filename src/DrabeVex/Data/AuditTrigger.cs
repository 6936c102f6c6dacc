using System.ComponentModel;
using DrabeVex.Domain;

namespace DrabeVex.Data;

/// <summary>
/// Values are spaced in tens, apart from Receive, which is 1.
/// </summary>
internal enum AuditTrigger
{
    /// <summary>
    /// 接收
    /// </summary>
    [Description("接收")] Receive = 1,

    /// <summary>
    /// 提交
    /// </summary>
    [Description("提交")] Submit = 10,

    /// <summary>
    /// 批准
    /// </summary>
    [Description("批准")] Approve = 20,

    /// <summary>
    /// 驳回
    /// </summary>
    [Description("驳回")] Reject = 30,

    /// <summary>
    /// 废弃
    /// </summary>
    [Description("废弃")] Abandon = 40,

    /// <summary>
    /// 重新编辑
    /// </summary>
    [Description("重新编辑")] Reset = 50
}
