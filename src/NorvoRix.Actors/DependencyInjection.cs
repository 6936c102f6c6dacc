/*
 * Registers one shared Proto actor system, the actor service and the chosen event store. It also
 * registers each concrete type, from this and the entry assembly, that implements an interface
 * named IActor.
 */
using Microsoft.Extensions.DependencyInjection;
using Proto;
using Proto.DependencyInjection;
using System.Reflection;

namespace NorvoRix.Actors;

public static class DependencyInjection
{
    public static IServiceCollection AddActors<T>(this IServiceCollection services) where T : class, IActorProvider
    {
        RegisterActors<T>(services);
        return services;
    }

    public static IServiceCollection AddActors(this IServiceCollection services)
    {
        RegisterActors<MemoryActorProvider>(services);
        return services;
    }

    private static void RegisterActors<T>(IServiceCollection services) where T:class,IActorProvider  
    {
        var system = new ActorSystem();
        // The single system is bound to the container on first resolution, so PropsFor can build
        // actors through DI.
        services.AddSingleton(provider => system.WithServiceProvider(provider));
        services.AddSingleton<INorvoRixActorService, NorvoRixActorService>();
        services.AddSingleton<IActorProvider, T>();

        var types = Assembly.GetExecutingAssembly().GetTypes().Concat(Assembly.GetEntryAssembly().GetTypes());
        // Matching uses the simple interface name, and the transient lifetime gives each spawn its
        // own instance.
        var actors = types.Where(type => !type.IsAbstract && type.GetInterface("IActor") != null);
        foreach (var item in actors)
        {
            services.AddTransient(item);
        }
    }
}
