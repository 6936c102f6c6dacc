// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using Lib.AspNetCore.ServerSentEvents;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Builder;

public static class ServerSentEventsApplicationBuilderExtensions
{
    // Serves a text/event-stream at pathMatch, whose clients TService (a registered service) keeps.
    public static IApplicationBuilder MapServerSentEvents<TService>(this IApplicationBuilder app, PathString pathMatch, ServerSentEventsOptions options)
        where TService : ServerSentEventsService
    {
        return app.Map(pathMatch, branch => branch.Run(context => context.RequestServices.GetRequiredService<TService>().AcceptAsync(context, options)));
    }
}
