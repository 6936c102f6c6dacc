// Stand-in for the package EasyNetQ.DI.Microsoft, which isn't served here: EasyNetQ 8 registers
// itself with Microsoft DI, so RegisterEasyNetQ hands on to it.
using Microsoft.Extensions.DependencyInjection;

namespace EasyNetQ.DI.Microsoft;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection RegisterEasyNetQ(this IServiceCollection services, string connectionString)
    {
        services.AddEasyNetQ(connectionString);
        return services;
    }
}
