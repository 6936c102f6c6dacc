/*
 * Runs a real host on a loopback port with AuthLess authentication, authorization and the SSE
 * middleware, then talks to it over HTTP. Request builds GETs that carry the trust code and the
 * user headers. Connect opens an event stream and consumes its preamble. Events parses the events
 * that follow into strings the tests can compare.
 */
using System.Net;
using DrabeVex.SSE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace DrabeVex.Tests.Library;

/// <summary>
/// AuthLess and the SSE endpoint in a small web host on 127.0.0.1: users sign in by AuthLess's
/// trusted headers.
/// </summary>
public sealed class WebTests : IAsyncLifetime
{
    private WebApplication _app;
    private HttpClient _http;

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the operating system pick a free port, and the actual address is read back
        // from the server after start.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Services.AddAuthentication("Less").AddLess(o => o.TrustCode = "trusted");
        builder.Services.AddAuthorization();
        builder.Services.AddSSE(new ConfigurationBuilder().Build());
        _app = builder.Build();
        _app.UseAuthentication();
        _app.UseAuthorization();
        _app.UseSSE(_app.Configuration);
        _app.MapGet("/me", (HttpContext c) => c.User.Identity.Name + "/" + c.User.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)?.Value)
            .RequireAuthorization();
        await _app.StartAsync();
        var address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        // The client has no timeout because event streams stay open; Events bounds each read with
        // its own token instead.
        _http = new HttpClient { BaseAddress = new Uri(address), Timeout = Timeout.InfiniteTimeSpan };
    }

    public async Task DisposeAsync()
    {
        _http.Dispose();
        await _app.DisposeAsync();
    }

    private HttpRequestMessage Request(string path, string userId, string trust = "trusted")
    {
        var request = new HttpRequestMessage(HttpMethod.Get, path);
        // A null trust or userId leaves that header off, which is how the tests make untrusted and
        // anonymous requests; X-UserName is still sent.
        if (trust != null) request.Headers.Add("X-Less", trust);
        if (userId != null) request.Headers.Add("X-UserId", userId);
        request.Headers.Add("X-UserName", "User " + userId);
        return request;
    }

    [Fact]
    public async Task AuthLess_accepts_a_trusted_request_and_turns_away_others()
    {
        var trusted = await _http.SendAsync(Request("/me", "u1"));
        var untrusted = await _http.SendAsync(Request("/me", "u1", trust: "guess"));
        var anonymous = await _http.SendAsync(Request("/me", null));

        // The endpoint echoes the name and name-identifier claims, so "User u1/u1" shows that the
        // name came from X-UserName and the id from X-UserId.
        Assert.Equal("User u1/u1", await trusted.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.Unauthorized, untrusted.StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
    }

    [Fact]
    public async Task The_local_SSE_service_reaches_one_user_and_a_group()
    {
        var one = await Connect("u1", "team");
        var two = await Connect("u2", null);
        var sse = _app.Services.GetRequiredService<ISSEService>();

        // u2 gets a named event and only the team connection gets the data-only group event, while
        // SendAsync reaches both; each reader expects its events in this send order.
        await sse.SendUserAsync("u2", "notice", "for u2");
        await sse.SendGroupAsync("team", "for the team");
        await sse.SendAsync("all", "for all");

        Assert.Equal(new[] { "data: for the team", "event: all\ndata: for all" }, await Events(one, 2));
        Assert.Equal(new[] { "event: notice\ndata: for u2", "event: all\ndata: for all" }, await Events(two, 2));
        Assert.Equal(HttpStatusCode.Unauthorized, (await _http.SendAsync(Request("/sse", null))).StatusCode);
    }

    private async Task<StreamReader> Connect(string userId, string group)
    {
        // ResponseHeadersRead makes SendAsync return once the headers arrive, instead of buffering
        // a body that never ends.
        var response = await _http.SendAsync(Request(group == null ? "/sse" : "/sse?group=" + group, userId), HttpCompletionOption.ResponseHeadersRead);
        Assert.Equal("text/event-stream", response.Content.Headers.ContentType.MediaType);
        var reader = new StreamReader(await response.Content.ReadAsStreamAsync());
        // The stream opens with a retry hint and a blank line, so reading them here leaves the
        // reader at the first real event.
        Assert.Equal("retry: 5000", await reader.ReadLineAsync());
        Assert.Equal("", await reader.ReadLineAsync());
        return reader;
    }

    /// <summary>The next events' lines, without their ids.</summary>
    internal static async Task<string[]> Events(StreamReader reader, int count)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        var events = new List<string>();
        var lines = new List<string>();
        while (events.Count < count)
        {
            // The read is cancelled after 10 seconds, so a missing event fails the test instead of
            // hanging it.
            var line = await reader.ReadLineAsync(timeout.Token);
            // A blank line ends an event: the lines "event: all" and "data: for all" join to
            // "event: all\ndata: for all".
            if (line == "")
            {
                events.Add(string.Join("\n", lines));
                lines.Clear();
            }
            else if (!line.StartsWith("id:"))
            {
                lines.Add(line);
            }
        }
        return events.ToArray();
    }
}
