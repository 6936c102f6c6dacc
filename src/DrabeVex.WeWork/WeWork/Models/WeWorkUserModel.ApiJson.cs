/*
 * Maps the JSON of a WeWork member record to typed properties through Newtonsoft property names.
 * The names differ from the C# names, such as "userid" for UserId and "weixinid" for WeChatId.
 * Custom attributes arrive nested under "extattr" as an "attrs" list, and each item has a name, a
 * plain value and a text object with its own value. The controller stores the whole model through
 * ToJson in the binding Data and copies only some fields into local users.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace DrabeVex.WeWork.Models;

public class WeWorkUserModel
{
    /// <summary>
    /// 企业微信的ID
    /// </summary>
    [JsonProperty("userid")]
    public string UserId { get; set; }
    /// <summary>
    /// 实际名字
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// 手机号码
    /// </summary>
    [JsonProperty("mobile")]
    public string Mobile { get; set; }
    /// <summary>
    /// 性别
    /// </summary>
    [JsonProperty("gender")]
    public WeWorkUserGender Gender { get; set; }
    /// <summary>
    /// 电子邮箱
    /// </summary>
    [JsonProperty("email")]
    public string Email { get; set; }
    /// <summary>
    /// 企业邮箱
    /// </summary>
    [JsonProperty("biz_mail")]
    public string BizMail { get; set; }
    /// <summary>
    /// 微信ID
    /// </summary>
    [JsonProperty("weixinid")]
    public string WeChatId { get; set; }
    /// <summary>
    /// 头像
    /// </summary>
    [JsonProperty("avatar")]
    public string Avatar { get; set; }
    /// <summary>
    /// This is an integer flag as WeWork sends it, not a bool.
    /// </summary>
    [JsonProperty("isleader")]
    public int IsLeader { get; set; }
    /// <summary>
    /// 状态
    /// </summary>
    [JsonProperty("status")]
    public WeWorkUserStatus Status { get; set; }
    /// <summary>
    /// 扩展属性
    /// </summary>
    [JsonProperty("extattr")]
    public WeWorkUserExtAttr ExtAttr { get; set; }
}

/// <summary>
/// This wraps the "attrs" array, so Items is null when the record has no extattr or no attrs.
/// </summary>
public class WeWorkUserExtAttr
{
    [JsonProperty("attrs")]
    public List<WeWorkUserExtAttrItem> Items { get; set; }
}

public class WeWorkUserExtAttrItem
{
    [JsonProperty("name")]
    public string Name { get; set; }
    [JsonProperty("text")]
    public WeWorkUserExtAttrItemText Text { get; set; }
    [JsonProperty("value")]
    public string Value { get; set; }
}

public class WeWorkUserExtAttrItemText
{
    [JsonProperty("value")]
    public string Value { get; set; }
}
