/*
 * Reads the "FeiShu" configuration section into an options object, then registers that object and
 * the service implementation as singletons.
 */
using DrabeVex.FeiShu.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using DrabeVex.FeiShu.Models;

namespace DrabeVex;

public static class DependencyInjection
{
    public static void AddFeiShu(this IServiceCollection services, IConfiguration config)
    {
        var _config = new FeiShuClientOptions();
        // Keys absent from the section keep the options' default values.
        config.GetSection("FeiShu").Bind(_config);
        services.AddSingleton(_config);
        services.AddSingleton<IFeiShuService, FeiShuService>();
    }
}
