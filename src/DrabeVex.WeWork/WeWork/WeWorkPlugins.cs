using DrabeVex.Plugins;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.WeWork;

/// <summary>
/// 企业微信插件实现
/// </summary>
public class WeWorkPlugins : IPlugins
{
    /// <inheritdoc />
    public string RouteKey => "wework";

    /// <inheritdoc />
    public void Configure(IServiceCollection services, IConfiguration config) => services.AddWeWork(config);
}
