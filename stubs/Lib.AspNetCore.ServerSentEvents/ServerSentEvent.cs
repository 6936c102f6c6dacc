// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using System.Collections.Generic;

namespace Lib.AspNetCore.ServerSentEvents;

// One event of a text/event-stream. Plain settable properties so it round-trips through System.Text.Json.
public class ServerSentEvent
{
    public string Id { get; set; }

    public string Type { get; set; }

    public IList<string> Data { get; set; }
}
