/*
 * Sends email through the EmailActor for direct commands and for SendEmailEvent messages from the
 * bus. Both paths first ask for the email options and do nothing when no server is set. For a
 * command, it looks up the user's address, writes an OA log entry, builds the final body and hands
 * the actor an event carrying the log id. The actor send is not awaited.
 */
using NorvoRix.Actors;

using Flurl;

using DrabeVex.Actors;
using DrabeVex.Application.Queries;
using DrabeVex.Events;

namespace DrabeVex.Application.Commands;

public class SendEmailCommandHandler(
    INorvoRixActorService actor,
    ISender sender,
    IIdentityService identityService,
    ILogger<SendEmailCommandHandler> logger) :
    IRequestHandler<SendEmailCommand>,
    IEventConsumer<SendEmailEvent>
{
    private readonly INorvoRixActorService _actor = actor;

    private readonly ISender _sender = sender;

    private readonly IIdentityService _identityService = identityService;

    private readonly ILogger<SendEmailCommandHandler> _logger = logger;

    /// <summary>
    /// Events are forwarded to the email actor only when a mail server is configured (the e-mail
    /// options the actor sends with); otherwise they are dropped silently.
    /// </summary>
    public async Task ConsumeAsync(SendEmailEvent message, CancellationToken cancellationToken = new CancellationToken())
    {
        if (await IsServerConfigured())
        {
            _actor.Send<EmailActor>(message);
        }
    }


    public async Task Handle(SendEmailCommand request, CancellationToken cancellationToken)
    {
        if (await IsServerConfigured())
        {
            await SendEmail(request);
        }
    }

    /// <summary>
    /// A null options result and a blank Server both count as not configured; the options query is
    /// sent on every call.
    /// </summary>
    private async Task<bool> IsServerConfigured()
        => (await _sender.Send(new GetEmailOptionsConfigQuery()))?.Server.IsNotNullAndWhiteSpace() == true;

    /// <summary>
    /// Returns a message instead of throwing; Handle ignores the returned string.
    /// </summary>
    private async Task<string> SendEmail(SendEmailCommand request)
    {
        var user = await _identityService.GetUserAsync(request.UserId);

        var body = request.Body;

        // A user without an email address is logged and skipped before the log entry is created,
        // so no OA log exists for that send.
        if (user.Email.IsNullOrWhiteSpace())
        {
            _logger.LogInformation("邮件发送地址不能为空 {@data}", request);
            return "邮件发送地址不能为空";
        }

        // The log entry is written before the actor send, and its id is passed on in the event as
        // LogId.
        var logId = await _sender.Send(new CreateOALogCommand
                                       {
                                           UserId = request.UserId,
                                           TodoId = request.TodoId,
                                           AuditId = request.AuditId,
                                           Type = request.Type,
                                           Data = request,
                                           Desc = request.Desc
                                       });

        if (!request.Url.IsNullOrWhiteSpace())
        {
            // Tags the link with from=email and makes a relative one absolute under the web host,
            // e.g. "a/b" becomes "<WebHost>/a/b?from=email"; an absolute link stays as it is.
            var url = request.Url.SetQueryParam("from", "email").ToString();
            url = Url.IsValid(url) ? url : Url.Combine(LeanApp.WebHost, url);

            // The link text is built from the original Body and the final URL.
            body = PageUrl.GetHtmlUrlText(request.Body, url);
        }

        // Runs after the link is inserted, so the placeholder is also replaced in any text
        // GetHtmlUrlText added.
        body = body.Replace("{{WEB_HOST}}", LeanApp.WebHost);

        _actor.Send<EmailActor>(new SendEmailEvent
                                {
                                    To = user.Email,

                                    UserId = user.UserId,

                                    Copy = request.Copy,
                                    Subject = request.Subject,
                                    Body = body,
                                    LogId = logId
                                });

        return string.Empty;
    }
}
