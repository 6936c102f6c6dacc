using System.ComponentModel;

namespace DrabeVex.WeWork.Models;

public enum WeWorkUserStatus
{
    /// <summary>
    /// 已激活
    /// </summary>
    [Description("已激活")]
    Normal = 1,
    /// <summary>
    /// 已禁用
    /// </summary>
    [Description("已禁用")]
    Disabled = 2,
    /// <summary>
    /// 未激活
    /// </summary>
    [Description("未激活")]
    UnActived = 4,
    /// <summary>
    /// 退出企业
    /// </summary>
    [Description("退出企业")]
    Leaved = 5
}

public enum WeWorkUserGender
{
    /// <summary>
    /// 其他
    /// </summary>
    [Description("其他")]
    UnKnown = 0,
    /// <summary>
    /// 男
    /// </summary>
    [Description("男")]
    Man = 1,
    /// <summary>
    /// 女
    /// </summary>
    [Description("女")]
    Female = 2
}
