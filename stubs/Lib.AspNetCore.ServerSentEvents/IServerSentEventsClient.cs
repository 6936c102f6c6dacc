// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using System.Security.Claims;

namespace Lib.AspNetCore.ServerSentEvents;

// A connected client of a server-sent events endpoint.
public interface IServerSentEventsClient
{
    ClaimsPrincipal User { get; }
}
