namespace DrabeVex.FeiShu.Models;

/// <summary>
/// Describes one outgoing notification card; Type defaults to textcard, whose title, link and
/// button text apply.
/// </summary>
public record FeiShuMessageModel
{
    /// <summary>
    /// 消息唯一表示
    /// </summary>
    public string MessageId { get; set; }

    /// <summary>
    /// 用户ID，通过GetUserIdAsync查询
    /// 如果参数URL是相对地址且UserId不为NULL的情况下
    /// 系统会自动转换URL使用OpenApi验证身份
    /// </summary>
    public string UserId { get; set; }

    /// <summary>
    /// 标题
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// 内容
    /// 支持携带html格式的标签
    /// 系统会对非法标签进行过滤
    /// </summary>
    public string Content { get; set; }

    /// <summary>
    /// 消息类型
    /// 支持的类型：text,textcard
    /// text: 文本类型, 只能携带文本, 无法指定链接
    /// textcard：卡片类型，可以指定标题/内容/跳转地址/跳转按钮文字
    /// 如果需要其他消息类型，可以从飞书开放平台找到完整的消息列表
    /// </summary>
    public string Type { get; set; } = "textcard";

    /// <summary>
    /// 跳转URL地址
    /// 可以为相对URL地址或完整URL地址
    /// 如果是完整URL地址，链接域名必须备案、属于同一主体且存在有效SSL证书
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// 按钮文本
    /// Type=textcard时，允许通过此属性配置按钮文本
    /// </summary>
    public string ButtonText { get; set; } = "查看详情";
}
