// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace Lib.AspNetCore.ServerSentEvents;

// Options of a service; TService only keeps the options of different services apart.
public class ServerSentEventsServiceOptions<TService> where TService : ServerSentEventsService
{
    // Milliseconds a client waits before it reconnects, sent as "retry:" when it connects; null sends none.
    public int? ReconnectInterval { get; set; }

    public Action<IServerSentEventsService, ServerSentEventsClientEventArgs> OnClientConnected { get; set; }

    public Action<IServerSentEventsService, ServerSentEventsClientEventArgs> OnClientDisconnected { get; set; }
}

public class ServerSentEventsClientEventArgs
{
    internal ServerSentEventsClientEventArgs(HttpRequest request, IServerSentEventsClient client)
    {
        Request = request;
        Client = client;
    }

    public HttpRequest Request { get; }

    public IServerSentEventsClient Client { get; }
}

public static class ServerSentEventsServiceOptionsExtensions
{
    // The options the base ServerSentEventsService takes. The program's services are given the
    // base service's options already, so they are handed on as they are.
    public static IOptions<ServerSentEventsServiceOptions<ServerSentEventsService>> ToBaseServerSentEventsServiceOptions(
        this IOptions<ServerSentEventsServiceOptions<ServerSentEventsService>> options) => options;
}
