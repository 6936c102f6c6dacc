/*
 * Registers both license services as transient, so each resolution builds a new instance.
 */
using DrabeVex.Licenses;
using DrabeVex.Licenses.Services;
using NorvoRix.License;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex;

public static partial class DependencyInjection
{
    public static IServiceCollection AddLicense(this IServiceCollection services)
    {
        services.AddTransient<IAppLicenseService, AppLicenseService>();
        services.AddTransient<INorvoRixLicense, NorvoRixLicense>();

        // Returning the collection allows chained registration calls.
        return services;
    }
}
