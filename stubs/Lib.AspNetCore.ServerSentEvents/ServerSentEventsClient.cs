// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Lib.AspNetCore.ServerSentEvents;

// One open text/event-stream response. Writes go one at a time, and none after Close,
// since the response belongs to a request that is over by then.
internal sealed class ServerSentEventsClient : IServerSentEventsClient
{
    private readonly HttpResponse _response;
    private readonly CancellationToken _closing;
    private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
    private bool _closed;

    public ServerSentEventsClient(HttpResponse response, ClaimsPrincipal user, CancellationToken closing)
    {
        _response = response;
        User = user;
        _closing = closing;
    }

    public ClaimsPrincipal User { get; }

    // The groups the client is in; guarded by the service's lock.
    internal HashSet<string> Groups { get; } = new HashSet<string>();

    internal async Task WriteAsync(byte[] bytes)
    {
        await _writeLock.WaitAsync();
        try
        {
            if (_closed)
            {
                return;
            }

            await _response.Body.WriteAsync(bytes, _closing);
            await _response.Body.FlushAsync(_closing);
        }
        catch (Exception ex) when (ex is IOException || ex is OperationCanceledException)
        {
            // The connection went away; the endpoint notices it and removes the client.
        }
        finally
        {
            _writeLock.Release();
        }
    }

    internal async Task CloseAsync()
    {
        await _writeLock.WaitAsync();
        _closed = true;
        _writeLock.Release();
    }
}
