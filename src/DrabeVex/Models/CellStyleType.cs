/*
 * Maps spreadsheet cell styles to DescriptionAttribute strings of semicolon-separated key:value
 * pairs. These set alignment, bold headers, thin borders, and data-format codes for numbers,
 * percentages and dates, such as 0.00, -0.0% and yyyy-mm-dd. Code that needs a style reads the
 * string from the member's description, not from its name.
 */
using System.ComponentModel;

namespace DrabeVex.Models;

/// <summary>
/// Values are grouped by range: text 0–1, header 10, numbers 30–37, percentages 40–47 and dates
/// 48–49. Within numbers and percentages, adding 5 gives the negative form of the same precision.
/// For example, Digital01 31 pairs with NegativeDigital01 36, and Percentage02 42 pairs with
/// NegativePercentage02 47. Any new member should keep this spacing.
/// </summary>
public enum CellStyleType
{
    // 文本
    [Description("text-align:center;vertical-align:center;")]
    Text = 0,

    /// <summary>
    /// Same string as Text with border-type:thin appended. Header instead drops vertical-align and
    /// adds font-weight:bold.
    /// </summary>
    [Description("text-align:center;vertical-align:center;border-type:thin")]
    TextWithBorder = 1,

    /// <summary>
    /// 表头
    /// </summary>
    [Description("text-align:center;font-weight:bold;border-type:thin;")]
    Header = 10,

    #region 数值

    /// <summary>
    /// 数值 0
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:0")]
    Number = 30,

    /// <summary>
    /// 数值 0.0
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:0.0")]
    Digital01 = 31,

    /// <summary>
    /// 数值 0.00
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:0.00")]
    Digital02 = 32,

    /// <summary>
    /// 负数 -0
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:-0")]
    NegativeNumber = 35,

    /// <summary>
    /// 负数 -0.0
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:-0.0")]
    NegativeDigital01 = 36,

    /// <summary>
    /// 负数 -0.00
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:-0.00")]
    NegativeDigital02 = 37,

    #endregion 数值

    #region 百分比

    /// <summary>
    /// 百分比 0%
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:0%")]
    Percentage = 40,

    /// <summary>
    /// 百分比 0.0%
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:0.0%")]
    Percentage01 = 41,

    /// <summary>
    /// 百分比 0.00%
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:0.00%")]
    Percentage02 = 42,

    /// <summary>
    /// 负的百分比 -0%
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:-0%")]
    NegativePercentage = 45,

    /// <summary>
    /// 负的百分比 -0.0%
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:-0.0%")]
    NegativePercentage01 = 46,

    /// <summary>
    /// 负的百分比 -0.00%
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:-0.00%")]
    NegativePercentage02 = 47,

    #endregion 百分比

    #region 日期

    /// <summary>
    /// 日期格式 （yyyy年mm月dd日）
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:yyyy年mm月dd日")]
    DateCN = 48,

    /// <summary>
    /// 日期格式 （yyyy-mm-dd）
    /// </summary>
    [Description("text-align:center;vertical-align:center;data-format:yyyy-mm-dd")]
    Date = 49

    #endregion 日期
}
