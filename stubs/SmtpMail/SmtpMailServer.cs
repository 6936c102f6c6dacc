// Stand-in for the SMTP mail server that the program's e-mail notices go out through (EmailActor
// connects with MailKit, without SSL, signs in and sends), which can't be had here. The SMTP work
// is the SmtpServer package's; this checks what it is sent (AUTH with the account and password it
// was given, others refused; the sender must be that account) and keeps each message it accepts
// (sender, recipients, subject, body) for tests and tries to read (GET /_stub/messages).
//
//   dotnet run --project stubs/SmtpMail -- --urls http://127.0.0.1:5103 --smtp-port 2525
//       [--account notice@drabevex.example.test] [--password smtp-standin-secret]
using System.Buffers;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace SmtpMail;

public sealed class SmtpMailServer : IAsyncDisposable
{
    public const string DefaultAccount = "notice@drabevex.example.test";
    public const string DefaultPassword = "smtp-standin-secret";

    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private readonly WebApplication _app;
    private readonly CancellationTokenSource _stop;

    /// <summary>The account (the sender's address) and password it signs in.</summary>
    public string Account { get; }
    public string Password { get; }

    /// <summary>The SMTP port on 127.0.0.1.</summary>
    public int SmtpPort { get; }

    /// <summary>The messages it accepted, oldest first.</summary>
    public ConcurrentQueue<ReceivedMail> Messages { get; }

    /// <summary>Where it answers over HTTP, e.g. http://127.0.0.1:5103.</summary>
    public string Url => _app.Urls.First();

    private SmtpMailServer(WebApplication app, CancellationTokenSource stop, string account, string password, int smtpPort, ConcurrentQueue<ReceivedMail> messages)
    {
        _app = app;
        _stop = stop;
        Account = account;
        Password = password;
        SmtpPort = smtpPort;
        Messages = messages;
    }

    public static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var config = builder.Configuration;
        var server = await StartAsync(builder, config["account"] ?? DefaultAccount, config["password"] ?? DefaultPassword,
            int.Parse(config["smtp-port"] ?? "2525"));
        Console.WriteLine($"SMTP on 127.0.0.1:{server.SmtpPort}, account {server.Account}; messages at {server.Url}/_stub/messages");
        await server._app.WaitForShutdownAsync();
        await server.DisposeAsync();
    }

    /// <summary>Starts it in this process on 127.0.0.1 (free ports unless they are given).</summary>
    public static Task<SmtpMailServer> StartAsync(string account = DefaultAccount, string password = DefaultPassword, int smtpPort = 0, string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        return StartAsync(builder, account, password, smtpPort);
    }

    private static async Task<SmtpMailServer> StartAsync(WebApplicationBuilder builder, string account, string password, int smtpPort)
    {
        if (smtpPort == 0)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            smtpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }

        var messages = new ConcurrentQueue<ReceivedMail>();
        var options = new SmtpServerOptionsBuilder()
            .ServerName("localhost")
            .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, smtpPort))
                .AuthenticationRequired(true)
                .AllowUnsecureAuthentication(true))
            .Build();
        var services = new SmtpServer.ComponentModel.ServiceProvider();
        services.Add(new AccountAuthenticator(account, password));
        services.Add(new KeepingMessageStore(messages));
        var stop = new CancellationTokenSource();
        _ = new SmtpServer.SmtpServer(options, services).StartAsync(stop.Token);

        var app = builder.Build();
        app.MapGet("/_stub/messages", () => Results.Json(messages.ToArray(), Json));
        await app.StartAsync();
        return new SmtpMailServer(app, stop, account, password, smtpPort, messages);
    }

    public async ValueTask DisposeAsync()
    {
        await _stop.CancelAsync();
        await _app.DisposeAsync();
    }

    /// <summary>Signs in only the account with its password.</summary>
    private sealed class AccountAuthenticator(string account, string password) : IUserAuthenticator
    {
        public Task<bool> AuthenticateAsync(ISessionContext context, string user, string pass, CancellationToken cancellationToken)
            => Task.FromResult(string.Equals(user, account, StringComparison.OrdinalIgnoreCase) && pass == password);
    }

    /// <summary>Keeps each message whose sender is the signed-in account.</summary>
    private sealed class KeepingMessageStore(ConcurrentQueue<ReceivedMail> messages) : MessageStore
    {
        public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            var from = transaction.From.AsAddress();
            if (!string.Equals(from, context.Authentication.User, StringComparison.OrdinalIgnoreCase))
            {
                return new SmtpResponse(SmtpReplyCode.MailboxNameNotAllowed, $"{from} is not the signed-in account");
            }

            using var stream = new MemoryStream(buffer.ToArray());
            var message = await MimeMessage.LoadAsync(stream, cancellationToken);
            messages.Enqueue(new ReceivedMail(from, transaction.To.Select(to => to.AsAddress()).ToArray(),
                message.Subject, message.HtmlBody ?? message.TextBody, DateTime.Now));
            return SmtpResponse.Ok;
        }
    }
}

/// <summary>A message as the server accepted it: the envelope's sender and recipients, the subject and the body.</summary>
public sealed record ReceivedMail(string From, string[] To, string Subject, string Body, DateTime ReceivedOn);
