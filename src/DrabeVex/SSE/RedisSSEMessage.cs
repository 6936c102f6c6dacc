/*
 * Redis payload: an event plus its target user id, group name or type.
 */
using Lib.AspNetCore.ServerSentEvents;

namespace DrabeVex.SSE;


public record RedisSSEMessage(ServerSentEvent SSEEvent, string Category);
