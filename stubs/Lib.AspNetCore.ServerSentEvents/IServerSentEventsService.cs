// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
namespace Lib.AspNetCore.ServerSentEvents;

public interface IServerSentEventsService
{
    void AddToGroup(string groupName, IServerSentEventsClient client);
}
