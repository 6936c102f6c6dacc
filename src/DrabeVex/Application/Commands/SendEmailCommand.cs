/*
 * Describes one email to a user, identified by user id; the body may be linked to a page URL, and
 * Type and Desc default to the send-email log values.
 */
namespace DrabeVex.Application.Commands;

[RequestPerformanceLogger(false)]
public class SendEmailCommand : IRequest
{
    /// <summary>
    /// 抄送人
    /// </summary>
    public string Copy { get; set; }

    /// <summary>
    /// 邮件内容
    /// </summary>
    public string Body { get; set; }

    public string UserId { get; set; }

    /// <summary>
    /// html邮件网页的路径
    /// </summary>
    public string Url { get; set; }

    public OALogType Type { get; set; } = OALogType.SendEmail;

    public string Desc { get; set; } = "发邮件";

    public string TodoId { get; set; }

    public string AuditId { get; set; }

    public string Subject { get; set; }

    public SendEmailCommand(string userId, string url, string subject, string body, string copy = "")
    {
        UserId = userId;
        Url = url;
        Subject = subject;
        Body = body;
        Copy = copy;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(UserId, Copy, Url, Subject, Body).GetHashCode();
    }
}
