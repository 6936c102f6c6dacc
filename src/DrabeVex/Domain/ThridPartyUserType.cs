using DrabeVex.Domain;
using System.ComponentModel;

namespace DrabeVex.Domain;

/// <summary>
/// 第三方用户类型枚举
/// </summary>
public enum ThridPartyUserType
{
    /// <summary>
    /// 企业微信
    /// </summary>
    [Description("wework")]
    WeWork = 10,
    /// <summary>
    /// 飞书
    /// </summary>
    [Description("feishu")]
    FeiShu = 20
}
