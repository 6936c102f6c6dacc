/*
 * Sends HTML email for SendEmailEvent messages through SMTP, using settings loaded once by a
 * MediatR query and kept in _config. OnApply drops messages when no server or account is set.
 * ProcessAsync then checks the recipients against the whitelist and the user's status, adds the
 * footer, and runs the send through a registry policy keyed by a hash of the content.
 * SendEmailAsync builds the message, opens a new client for each send and reports the outcome with
 * SyncOALogInfoCommand. OnApply logs errors without rethrowing them and sends no reply to the
 * caller.
 */
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;

using Dapper.Smoothie;

using NorvoRix.Actors;

using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;

using MailKit.Net.Smtp;
using MailKit.Security;

using MediatR;

using MimeKit;
using MimeKit.Text;

using Polly;
using Polly.Registry;

namespace DrabeVex.Actors;

public class EmailActor : PersistActor
{
    private readonly ILogger<EmailActor> _logger;
    private readonly ISender _sender;

    /// <summary>
    /// Stays null until the first message; the `??` at the start of OnApply loads it once and
    /// reuses it for later messages.
    /// </summary>
    private EmailOptions _config = null;

    private readonly IReadOnlyPolicyRegistry<string> _policyRegistry;

    private readonly IDbContext _db;

    public EmailActor(ILogger<EmailActor> logger, ISender mediator, IDbContext db,
        IActorProvider provider, IReadOnlyPolicyRegistry<string> policyRegistry) : base(provider, logger)
    {
        _logger = logger;
        _sender = mediator;
        _policyRegistry = policyRegistry;
        _db = db;
    }

    public override async Task OnApply(object message, Proto.IContext context)
    {
        _config = _config ?? await _sender.Send(new GetEmailOptionsConfigQuery());

        // Without a server and an account the message is dropped, with nothing logged.
        if (!IsEmailSenderConfigged())
        {
            return;
        }

        _logger.LogInformation("{actor} 开始邮件发送 {@message}", ActorId, message);

        try
        {
            await ProcessAsync(message);
        }
        catch (Exception ex)
        {
            _logger.LogError("任务更新异常： {@ex}", ex);
        }

        _logger.LogInformation("{actor} 邮件发送结束", ActorId);
    }

    public async Task ProcessAsync(object message)
    {
        if (message is SendEmailEvent evt)
        {
            await ProcessAsync(evt);
        }
    }

    /// <summary>
    /// 验证邮件是否在白名单中
    /// </summary>
    /// <param name="email"></param>
    /// <returns></returns>
    private bool IsValidEmail(string email)
    {
        // An empty whitelist puts no limit on recipients.
        if (_config.WhiteList.IsNullOrWhiteSpace())
        {
            return true;
        }

        var emails = _config.WhiteList.Split(",")
            .Where(item => item.IsNotNullAndWhiteSpace())
            .Select(item => item.ToLower());

        // Every ';'-separated address in the To string must be a whitelisted address or be at a
        // whitelisted domain.
        return email.Split(';')
            .Where(part => part.IsNotNullAndWhiteSpace())
            .All(part => emails.Any(item => part.Trim().ToLower() == item || part.ToLower().EndsWith("@" + item.TrimStart('@'))));
    }

    private async Task ProcessAsync(SendEmailEvent cmd)
    {
        // If the To field is empty or any recipient is not whitelisted, nothing is sent and
        // nothing is recorded.
        if (cmd.To.IsNullOrWhiteSpace() || !IsValidEmail(cmd.To))
        {
            return;
        }

        {
            // The message is sent only if the user exists and is not disabled.
            var exists = await _db.GetConnection().Where<UserInfo>(u => u.UserId == cmd.UserId).And(u => u.IsDisabled == false).ExistsAsync();

            if (!exists)
            {
                return;
            }
        }

        var policy = _policyRegistry.Get<IAsyncPolicy<string>>("EMAIL_CACHE_KEY");

        var footerNote = _config.FooterNote;

        if (footerNote.IsNotNullAndWhiteSpace())
        {
            // This changes the event itself, before the empty-body check, so an empty body with a
            // footer set becomes just the footer and not the subject.
            cmd.Body = cmd.Body + "<hr/><p><small>" + footerNote + "</small></p>";
        }

        if (cmd.Body.IsNullOrEmpty())
        {
            cmd.Body = cmd.Subject;
        }

        // The string constructor sets Polly's OperationKey, so the policy sees the content hash as
        // the key of this call.
        var context = new Polly.Context(GetHash(cmd));

        await policy.ExecuteAsync(async c =>
        {
            var res = await SendEmailAsync(cmd);

            return res;
        }, context);
    }

    /// <summary>
    /// Hashes To, Body (after the footer is added), Copy and Subject, joined with '_', so identical
    /// messages get the same key.
    /// </summary>
    private string GetHash(SendEmailEvent evt)
    {
        var md5 = MD5.Create();

        var str = $"{evt.To ?? string.Empty}_{evt.Body}_{evt.Copy ?? string.Empty}_{evt.Subject}";

        var buffer = Encoding.UTF8.GetBytes(str);
        buffer = md5.ComputeHash(buffer);

        StringBuilder sb = new StringBuilder();

        foreach (var item in buffer)
        {
            // Each of the 16 MD5 bytes becomes two uppercase hex digits, such as 0xAB giving "AB",
            // for a 32-character key.
            sb.Append(item.ToString("x2").ToUpper());
        }

        return sb.ToString();
    }

    /// <summary>
    /// 邮件发送器是否通用
    /// </summary>
    /// <returns></returns>
    private bool IsEmailSenderConfigged()
    {
        return _config.Server.IsNotNullAndWhiteSpace() && _config.Account.IsNotNullAndWhiteSpace();
    }

    /// <summary>
    /// Connects and authenticates synchronously, and the caller owns and disposes the client.
    /// </summary>
    private SmtpClient GetEmailClient()
    {
        string from = _config.Account;
        string password = _config.Password;
        string server = _config.Server;
        int port = _config.Port;
        bool enableSSl = _config.EnableSSL;

        var client = new SmtpClient();

        if (enableSSl)
        {
            client.CheckCertificateRevocation = false;
            client.SslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
            client.Connect(server, port, true);
        }
        else
        {
            // With SSL off the connection uses no TLS at all.
            client.Connect(server, port, SecureSocketOptions.None);
        }

        // A null password is sent as an empty string.
        client.Authenticate(from, password ?? string.Empty);

        return client;
    }

    private async Task<string> SendEmailAsync(SendEmailEvent request)
    {
        var from = _config.Account;

        // Stays "ok" on success and is passed to the log command and back to the policy.
        var result = "ok";

        try
        {
            var msg = new MimeMessage();

            var address = MailboxAddress.Parse(from);
            msg.From.Add(address);

            // If a ';' part does not parse, it throws and falls into the general catch, which
            // records a failed send.
            foreach (var item in request.To.Split(';'))
            {
                msg.To.Add(MailboxAddress.Parse(item));
            }

            if (msg.To.Count == 0)
            {
                _logger.LogCritical("邮件发送人列表为空: {@config}", request);
                result = "邮件发送人列表不能为空";
            }

            if (!request.Copy.IsNullOrWhiteSpace())
            {
                foreach (var item in request.Copy.Split(';'))
                {
                    msg.Cc.Add(MailboxAddress.Parse(item));
                }
            }

            // With a title prefix of "X", the subject "Report" becomes "【X】Report".
            msg.Subject = _config.TitlePrefix.IsNullOrWhiteSpace() ?
                request.Subject : "【" + _config.TitlePrefix + "】" + request.Subject;

            msg.Body = new TextPart(TextFormat.Html)
            {
                Text = request.Body
            };

            using (var client = GetEmailClient())
            {
                await client.SendAsync(msg);
                await client.DisconnectAsync(quit: true);

                // Success is recorded only after both the send and the disconnect have succeeded.
                await _sender.Send(new SyncOALogInfoCommand(request.LogId, request, result, isDone: true));
            }
        }
        catch (MailKit.Security.AuthenticationException e)
        {
            // Authentication failures get their own message, but like other errors they are
            // recorded with isDone false.
            _logger.LogError(e, "邮箱验证异常");
            result = "邮件验证异常: " + e.Message;
            await _sender.Send(new SyncOALogInfoCommand(request.LogId, request, result, isDone: false));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "发送邮件时发生异常, 邮件数据为 {@request}", request);

            result = "发送邮件时发生异常: " + e.Message;
            await _sender.Send(new SyncOALogInfoCommand(request.LogId, request, result, isDone: false));
        }

        return result;
    }
}
