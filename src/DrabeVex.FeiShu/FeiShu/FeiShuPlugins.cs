/*
 * Plugin identified by the route key "feishu"; its Configure step passes the configuration to
 * AddFeiShu to register the services.
 */
using DrabeVex.Plugins;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.FeiShu;

public class FeiShuPlugins : IPlugins
{
    public string RouteKey=>"feishu";

    public void Configure(IServiceCollection services, IConfiguration config)
    {
        services.AddFeiShu(config);
    }
}
