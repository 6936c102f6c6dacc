using System;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex;

public static class ServiceProviderExtensions
{
    /// <summary>
    /// The registered service, or else a new instance whose constructor takes services from the provider.
    /// </summary>
    public static T GetOrCreateService<T>(this IServiceProvider provider) => ActivatorUtilities.GetServiceOrCreateInstance<T>(provider);
}
