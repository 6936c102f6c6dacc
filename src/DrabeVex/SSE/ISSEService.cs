/*
 * Contract for sending server-sent events to all clients, to one group, or to one user's clients.
 */
using Lib.AspNetCore.ServerSentEvents;

namespace DrabeVex.SSE;

public interface ISSEService : IServerSentEventsService
{
    Task SendAsync(string type, params string[] data);
    Task SendGroupAsync(string group, string message);
    Task SendUserAsync(string userId, string type, params string[] data);
}
