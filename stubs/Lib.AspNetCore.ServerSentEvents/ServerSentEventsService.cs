// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Policy;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

namespace Lib.AspNetCore.ServerSentEvents;

// Keeps the clients connected to its endpoint and their groups, and sends events to them.
public class ServerSentEventsService : IServerSentEventsService
{
    private static readonly string[] LineBreaks = { "\r\n", "\r", "\n" };

    private readonly ServerSentEventsServiceOptions<ServerSentEventsService> _options;
    private readonly object _lock = new object();
    private readonly HashSet<ServerSentEventsClient> _clients = new HashSet<ServerSentEventsClient>();
    private readonly Dictionary<string, HashSet<ServerSentEventsClient>> _groups = new Dictionary<string, HashSet<ServerSentEventsClient>>();

    public ServerSentEventsService(IOptions<ServerSentEventsServiceOptions<ServerSentEventsService>> options)
    {
        _options = options.Value;
    }

    public void AddToGroup(string groupName, IServerSentEventsClient client)
    {
        if (client is not ServerSentEventsClient ours)
        {
            throw new ArgumentException("The client is not one of this endpoint's clients.", nameof(client));
        }

        lock (_lock)
        {
            if (!_clients.Contains(ours))
            {
                return; // already disconnected
            }

            if (!_groups.TryGetValue(groupName, out var members))
            {
                members = new HashSet<ServerSentEventsClient>();
                _groups.Add(groupName, members);
            }

            members.Add(ours);
            ours.Groups.Add(groupName);
        }
    }

    // To every connected client.
    public Task SendEventAsync(ServerSentEvent serverSentEvent)
    {
        return SendAsync(Snapshot(), serverSentEvent);
    }

    // To the connected clients the predicate picks.
    public Task SendEventAsync(ServerSentEvent serverSentEvent, Func<IServerSentEventsClient, bool> predicate)
    {
        return SendAsync(Snapshot().Where(client => predicate(client)), serverSentEvent);
    }

    // A plain data-only event to the clients of a group.
    public Task SendEventAsync(string groupName, string text)
    {
        ServerSentEventsClient[] members;
        lock (_lock)
        {
            members = _groups.TryGetValue(groupName, out var set) ? set.ToArray() : Array.Empty<ServerSentEventsClient>();
        }

        return SendAsync(members, new ServerSentEvent { Data = new[] { text } });
    }

    // Serves one request of the mapped endpoint for as long as the client stays connected.
    internal async Task AcceptAsync(HttpContext context, ServerSentEventsOptions options)
    {
        if (options?.Authorization != null && !await AuthorizeAsync(context))
        {
            return;
        }

        context.Response.ContentType = "text/event-stream";
        context.Response.Headers.CacheControl = "no-cache";
        context.Features.Get<IHttpResponseBodyFeature>()?.DisableBuffering();
        await context.Response.StartAsync(context.RequestAborted);

        var stopping = context.RequestServices.GetService<IHostApplicationLifetime>()?.ApplicationStopping ?? CancellationToken.None;
        using var closing = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted, stopping);
        var client = new ServerSentEventsClient(context.Response, context.User, closing.Token);
        var args = new ServerSentEventsClientEventArgs(context.Request, client);

        lock (_lock)
        {
            _clients.Add(client);
        }

        try
        {
            _options.OnClientConnected?.Invoke(this, args);
            // Written once the client is registered, so an event sent after it reaches the client.
            if (_options.ReconnectInterval is int reconnectInterval)
            {
                await client.WriteAsync(Encoding.UTF8.GetBytes($"retry: {reconnectInterval}\n\n"));
            }

            await Task.Delay(Timeout.Infinite, closing.Token);
        }
        catch (OperationCanceledException) when (closing.IsCancellationRequested)
        {
            // The client went away, or the application is stopping.
        }
        finally
        {
            Remove(client);
            await client.CloseAsync();
        }

        _options.OnClientDisconnected?.Invoke(this, args);
    }

    private static async Task<bool> AuthorizeAsync(HttpContext context)
    {
        var policy = await context.RequestServices.GetRequiredService<IAuthorizationPolicyProvider>().GetDefaultPolicyAsync();
        var evaluator = context.RequestServices.GetRequiredService<IPolicyEvaluator>();
        var authentication = await evaluator.AuthenticateAsync(policy, context);
        var authorization = await evaluator.AuthorizeAsync(policy, authentication, context, null);
        if (authorization.Succeeded)
        {
            return true;
        }

        var schemes = policy.AuthenticationSchemes.Count > 0 ? policy.AuthenticationSchemes : new string[] { null };
        foreach (var scheme in schemes)
        {
            if (authorization.Challenged)
            {
                await context.ChallengeAsync(scheme);
            }
            else
            {
                await context.ForbidAsync(scheme);
            }
        }

        return false;
    }

    private ServerSentEventsClient[] Snapshot()
    {
        lock (_lock)
        {
            return _clients.ToArray();
        }
    }

    private void Remove(ServerSentEventsClient client)
    {
        lock (_lock)
        {
            _clients.Remove(client);
            foreach (var groupName in client.Groups)
            {
                var members = _groups[groupName];
                members.Remove(client);
                if (members.Count == 0)
                {
                    _groups.Remove(groupName);
                }
            }

            client.Groups.Clear();
        }
    }

    private static Task SendAsync(IEnumerable<ServerSentEventsClient> clients, ServerSentEvent serverSentEvent)
    {
        var bytes = Encoding.UTF8.GetBytes(Format(serverSentEvent));
        return Task.WhenAll(clients.Select(client => client.WriteAsync(bytes)));
    }

    // id:, event: and one data: line per line of data, then a blank line. An event without data
    // still gets an empty data: line, as a browser drops an event that has none.
    private static string Format(ServerSentEvent serverSentEvent)
    {
        var text = new StringBuilder();
        if (!string.IsNullOrEmpty(serverSentEvent.Id))
        {
            text.Append("id: ").Append(serverSentEvent.Id).Append('\n');
        }

        if (!string.IsNullOrEmpty(serverSentEvent.Type))
        {
            text.Append("event: ").Append(serverSentEvent.Type).Append('\n');
        }

        var lines = (serverSentEvent.Data ?? Array.Empty<string>())
            .SelectMany(data => (data ?? string.Empty).Split(LineBreaks, StringSplitOptions.None))
            .DefaultIfEmpty(string.Empty);
        foreach (var line in lines)
        {
            text.Append("data: ").Append(line).Append('\n');
        }

        return text.Append('\n').ToString();
    }
}
