// A stand-in for the package Wangkanai.Detection, which isn't served here,
// with just the members the program calls.
using Wangkanai.Detection.Services;

namespace Microsoft.Extensions.DependencyInjection;

public static class DetectionServiceCollectionExtensions
{
    // Registers IDetectionService, one per request scope, reading the request through
    // IHttpContextAccessor.
    public static IServiceCollection AddDetection(this IServiceCollection services)
    {
        services.AddHttpContextAccessor();
        services.AddScoped<IDetectionService, DetectionService>();
        return services;
    }
}
