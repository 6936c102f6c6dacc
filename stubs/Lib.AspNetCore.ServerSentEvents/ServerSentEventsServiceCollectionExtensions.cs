// A stand-in for the package Lib.AspNetCore.ServerSentEvents, which isn't served here,
// with just the members the project calls.
using System;
using Lib.AspNetCore.ServerSentEvents;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServerSentEventsServiceCollectionExtensions
{
    // Sets the options that the services get as IOptions<ServerSentEventsServiceOptions<ServerSentEventsService>>.
    public static IServiceCollection AddServerSentEvents(this IServiceCollection services, Action<ServerSentEventsServiceOptions<ServerSentEventsService>> configure)
    {
        return services.Configure(configure);
    }

    // One shared instance of TService, also handed out as TInterface.
    public static IServiceCollection AddServerSentEvents<TInterface, TService>(this IServiceCollection services)
        where TInterface : class, IServerSentEventsService
        where TService : ServerSentEventsService, TInterface
    {
        services.AddOptions();
        services.AddSingleton<TService>();
        services.AddSingleton<TInterface>(provider => provider.GetRequiredService<TService>());
        return services;
    }
}
