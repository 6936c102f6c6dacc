/*
 * Delivers server-sent events straight to the clients connected to this process and logs each
 * send. SseExtensions picks it when no Redis connection string is configured.
 */
using Lib.AspNetCore.ServerSentEvents;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Security.Claims;

namespace DrabeVex.SSE;

public class LocalSSEService : ServerSentEventsService, ISSEService
{
    private readonly ILogger<LocalSSEService> _logger;

    public LocalSSEService(IOptions<ServerSentEventsServiceOptions<ServerSentEventsService>> options, ILogger<LocalSSEService> logger) : base(options.ToBaseServerSentEventsServiceOptions())
    {
        _logger = logger;
    }

    public async Task SendAsync(string type, params string[] data)
    {
        _logger.LogInformation("发送 SSE 消息到所有客户端: {type} / {@data}", type, data);

        // The Id is the local time formatted as 17 digits, down to the millisecond.
        await base.SendEventAsync(new ServerSentEvent
        {
            Id = DateTime.Now.ToString("yyyyMMddHHmmssfff"),
            Type = type,
            Data = data,
        });
    }

    public async Task SendGroupAsync(string group, string message)
    {
        _logger.LogInformation("发送 SSE 消息到 {group}: {message}", group, message);
        // Uses the overload that takes a group name and text, so this method sets no Id or type.
        await base.SendEventAsync(group, message);
    }

    public async Task SendUserAsync(string userId, string type, params string[] data)
    {
        _logger.LogInformation("发送 SSE 消息到 {userId}: {type} / {@data}", userId, type, data);
        // Only clients whose user has a NameIdentifier claim equal to userId are kept. A missing
        // client or user makes the expression null, and null is not equal to true.
        await base.SendEventAsync(
            new ServerSentEvent
            {
                Id = DateTime.Now.ToString("yyyyMMddHHmmssfff"),
                Type = type,
                Data = data,
            },
            client => client?.User?.Claims.Any(c => c.Type == ClaimTypes.NameIdentifier && c.Value == userId) == true);
    }
}
