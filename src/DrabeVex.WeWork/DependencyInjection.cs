/*
 * Registers the WeWork integration: it binds the "WeWork" configuration section to one
 * WeWorkOptions instance and adds it and WeWorkService as singletons.
 */
using DrabeVex.WeWork;
using DrabeVex.WeWork.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex;

/// <summary>
/// 依赖注入
/// </summary>
public static class DependencyInjection
{
    /// <summary>
    /// 添加企业微信
    /// </summary>
    /// <param name="services"></param>
    /// <param name="config"></param>
    /// <returns></returns>
    public static IServiceCollection AddWeWork(this IServiceCollection services, IConfiguration config)
    {
        var options = new WeWorkOptions();
        // Bind copies matching keys onto the properties; any key missing from the section keeps
        // its default, such as ApiUrl.
        config.GetSection("WeWork").Bind(options);
        
        services.AddSingleton(options);
        services.AddSingleton<IWeWorkService, WeWorkService>();

        return services;
    }
}
