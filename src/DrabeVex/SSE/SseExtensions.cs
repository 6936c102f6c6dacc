/*
 * Registers and maps the server-sent events endpoint, choosing the Redis-backed service when a
 * Redis connection string is set and the in-process one otherwise. AddSSE runs during service
 * registration and UseSSE during pipeline setup. Both read the same connection string, so the type
 * mapped at /sse matches the registered ISSEService.
 */
using Lib.AspNetCore.ServerSentEvents;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DrabeVex.SSE;

public static class SseExtensions
{
    public static void AddSSE(this IServiceCollection services, IConfiguration config)
    {

        // These options configure ServerSentEventsService, the options type both implementations
        // inject, so the interval and callbacks apply whichever implementation is registered.
        services.AddServerSentEvents(options =>
        {
            // Reconnect interval sent to clients, in milliseconds.
            options.ReconnectInterval = 5000;
            options.OnClientConnected = (sse, args) =>
            {
                var log = args.Request.HttpContext.RequestServices.GetRequiredService<ILoggerFactory>().CreateLogger("IServerSentEventsService");
                // A client joins a group only through the group query parameter, for example
                // /sse?group=orders. An empty or missing value leaves the client ungrouped, so
                // group sends never reach it.
                var sseGroup = args.Request.Query.ContainsKey("group") ? args.Request.Query["group"].ToString() : "";
                log.LogDebug("SSE 添加客户端 {client} 到分组 {group}", args.Request.HttpContext.User.Identity?.Name, sseGroup);

                if (sseGroup?.Length > 0)
                {
                    sse.AddToGroup(sseGroup, args.Client);
                }
            };

            options.OnClientDisconnected = (sse, args) =>
            {
                var log = args.Request.HttpContext.RequestServices.GetRequiredService<ILoggerFactory>().CreateLogger("IServerSentEventsService");
                log.LogDebug("SSE 断开链接: {@client}", args.Client);
            };
        });

        var redisConnection = config.GetConnectionString("Redis");
        if (string.IsNullOrWhiteSpace(redisConnection))
            services.AddServerSentEvents<ISSEService, LocalSSEService>();
        else
            services.AddServerSentEvents<ISSEService, RedisSSEService>();


        services.AddResponseCompression(options =>
        {
            // Adds the event-stream MIME type to the default list of compressible types.
            options.MimeTypes = ResponseCompressionDefaults.MimeTypes.Concat(new[] { "text/event-stream" });
        });
    }

    public static void UseSSE(this IApplicationBuilder app, IConfiguration config)
    {
        var redisConnection = config.GetConnectionString("Redis");
        if (string.IsNullOrWhiteSpace(redisConnection))
            app.MapServerSentEvents<LocalSSEService>("/sse", new ServerSentEventsOptions { Authorization = ServerSentEventsAuthorization.Default });
        else
            app.MapServerSentEvents<RedisSSEService>("/sse", new ServerSentEventsOptions { Authorization = ServerSentEventsAuthorization.Default });
    }
}
