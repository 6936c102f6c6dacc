using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Plugins;

/// <summary>
/// A plug-in assembly's entry: the program finds the first implementation in each loaded DrabeVex*
/// assembly, lets it add its services, and serves its embedded files under /_content/{RouteKey}.
/// </summary>
public interface IPlugins
{
    /// <summary>The plug-in's key; a plug-in without one is not loaded.</summary>
    string RouteKey { get; }

    void Configure(IServiceCollection services, IConfiguration config);
}
