/*
 * Spreads server-sent events across processes through Redis pub/sub. The send methods only publish
 * a JSON-wrapped event to one of three channels, and the handlers subscribed in the constructor
 * deliver it to clients connected to this process. Every instance subscribes, including the one
 * that published, so each message reaches clients on all instances. Category carries the user id,
 * group name or event type, depending on the channel.
 */
using Lib.AspNetCore.ServerSentEvents;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using StackExchange.Redis;
using System.Security.Claims;
using System.Text.Json;

namespace DrabeVex.SSE;

public class RedisSSEService : ServerSentEventsService, ISSEService
{
    private readonly ILogger<RedisSSEService> _logger;
    private const string SSE_TYPE_CHANNEL = "redis_type_channel";
    private const string SSE_USER_CHANNEL = "redis_user_channel";
    private const string SSE_GROUP_CHANNEL = "redis_group_channel";
    private readonly ConnectionMultiplexer _redis;

    public RedisSSEService(IOptions<ServerSentEventsServiceOptions<ServerSentEventsService>> options, ILogger<RedisSSEService> logger, IConfiguration configuration) : base(options.ToBaseServerSentEventsServiceOptions())
    {
        _logger = logger;
        // Connects synchronously during construction, using the same Redis connection string that
        // SseExtensions checks when it picks this class.
        _redis = ConnectionMultiplexer.Connect(configuration.GetConnectionString("Redis"));
        var sub = _redis.GetSubscriber();

        sub.Subscribe(RedisChannel.Literal(SSE_USER_CHANNEL), async (channel, message) =>
        {
            var data = GetMessage(message);
            // Here Category holds the target user id, and clients are matched by their
            // NameIdentifier claim, as in the local service.
            await base.SendEventAsync(data.SSEEvent, client => client?.User?.Claims.Any(c => c.Type == ClaimTypes.NameIdentifier && c.Value == data.Category) == true);
        });

        sub.Subscribe(RedisChannel.Literal(SSE_GROUP_CHANNEL), async (channel, message) =>
        {
            var data = GetMessage(message);
            // Only the first data line is sent, as plain text, to the group named in Category. The
            // event's Type and Id are not passed on.
            await base.SendEventAsync(data.Category, data.SSEEvent.Data[0]);
        });

        sub.Subscribe(RedisChannel.Literal(SSE_TYPE_CHANNEL), async (channel, message) =>
        {
            var data = GetMessage(message);
            await base.SendEventAsync(data.SSEEvent);
        });
    }

    public async Task SendAsync(string type, params string[] data)
    {
        _logger.LogDebug("发送 SSE 消息到所有客户端: {type} / {@data}", type, data);
        var msg = new RedisSSEMessage(

            new ServerSentEvent
            {
                Id = DateTime.Now.ToString("yyyyMMddHHmmssfff"),
                Type = type,
                Data = data,
            }, type
        );

        var sub = _redis.GetSubscriber();
        await sub.PublishAsync(RedisChannel.Literal(SSE_TYPE_CHANNEL), ToJson(msg));
    }

    public async Task SendGroupAsync(string group, string message)
    {
        _logger.LogDebug("发送 SSE 消息到 {group}: {message}", group, message);

        var sub = _redis.GetSubscriber();
        // The text is wrapped as a one-item data list so the group handler can read it back from
        // Data[0].
        var msg = new RedisSSEMessage(
            new ServerSentEvent
            {
                Id = DateTime.Now.ToString("yyyyMMddHHmmssfff"),
                Type = group,
                Data = new List<string> { message },
            }, group
        );

        await sub.PublishAsync(RedisChannel.Literal(SSE_GROUP_CHANNEL), ToJson(msg));
    }

    public async Task SendUserAsync(string userId, string type, params string[] data)
    {
        _logger.LogDebug("发送 SSE 消息到 {userId}: {type} / {@data}", userId, type, data);

        var sub = _redis.GetSubscriber();
        var message = new RedisSSEMessage(
            new ServerSentEvent
            {
                Id = DateTime.Now.ToString("yyyyMMddHHmmssfff"),
                Type = type,
                Data = data,
            }, userId
        );

        await sub.PublishAsync(RedisChannel.Literal(SSE_USER_CHANNEL), ToJson(message));
    }

    public RedisSSEMessage GetMessage(RedisValue value)
    {
        // Reads back the JSON written by ToJson, matching the record's constructor parameters to
        // the serialized SSEEvent and Category properties.
        var message = JsonSerializer.Deserialize<RedisSSEMessage>(value.ToString());
        return message;
    }

    public static string ToJson(object obj)
    {
        // Strings pass through unchanged, so they are not serialized again as quoted JSON strings.
        if (obj is string @string)
        {
            return @string;
        }
        else
        {
            return JsonSerializer.Serialize(obj);
        }
    }
}
