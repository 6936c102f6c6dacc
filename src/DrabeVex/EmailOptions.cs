using System.Collections.Generic;

namespace DrabeVex;

/// <summary>
/// 邮件发送配置: the SMTP server the notices go out through, from the "Email" settings section or
/// the stored configuration. A blank Server means mail is off.
/// </summary>
public class EmailOptions
{
    /// <summary>邮箱服务地址: a host name, without a protocol.</summary>
    public string Server { get; set; }

    public int Port { get; set; } = 25;

    public bool EnableSSL { get; set; }

    /// <summary>邮箱账户: the sender's address, also the SMTP user.</summary>
    public string Account { get; set; }

    public string Password { get; set; }

    /// <summary>Prefixed to every subject as 【prefix】.</summary>
    public string TitlePrefix { get; set; }

    /// <summary>Appended to every message.</summary>
    public string FooterNote { get; set; }

    /// <summary>When set, mail goes only to these addresses (comma separated).</summary>
    public string WhiteList { get; set; }

    /// <summary>
    /// The problems of these settings, none when they can be used to send mail.
    /// </summary>
    public IEnumerable<string> Check()
    {
        var errors = new List<string>();
        if (Server.IsNullOrWhiteSpace())
        {
            errors.Add("邮箱服务地址不能为空");
        }
        else if (Server.StartsWith("http"))
        {
            errors.Add("邮箱服务地址格式不正确，请使用域名，不包含协议");
        }
        if (Port <= 0 || Port >= 65535)
        {
            errors.Add("邮箱服务端口不正确，必须位于 0～65535 之间");
        }
        if (!Account.IsEmail())
        {
            errors.Add("邮箱账户格式不正确，请填写正确的邮箱地址");
        }
        return errors;
    }
}
