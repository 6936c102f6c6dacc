// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
namespace Lib.AspNetCore.ServerSentEvents;

// Options of one mapped endpoint.
public class ServerSentEventsOptions
{
    // When set, the endpoint lets in only requests that pass the default authorization policy.
    public ServerSentEventsAuthorization Authorization { get; set; }
}

public sealed class ServerSentEventsAuthorization
{
    // The application's default authorization policy (by default: an authenticated user).
    public static ServerSentEventsAuthorization Default { get; } = new ServerSentEventsAuthorization();

    private ServerSentEventsAuthorization()
    {
    }
}
