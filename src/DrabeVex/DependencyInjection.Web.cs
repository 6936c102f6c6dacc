/*
 * Holds the web host's service registrations and the configuration checks used across the app.
 * Each feature check reads one configuration key and counts the feature as on when that value is
 * non-blank. `AddWebServices` registers the current-user and clock services and then the Swagger
 * document. `RegisterActors` creates one actor system, exposes it as a singleton bound to the
 * container, and registers every concrete actor type it finds by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using NorvoRix.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Infrastructure.Services;
using DrabeVex.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Proto;
using Proto.DependencyInjection;

namespace DrabeVex;

public static partial class DependencyInjection
{
    public static void AddWebServices(this IServiceCollection services, IConfiguration config)
    {
        services.AddScoped<ICurrentUserService, CurrentUserService>();
        services.AddTransient<IDateTime, DateTimeService>();
        services.AddSwaggerJson(config);
    }

    public static bool IsWeWorkEnabled(this IConfiguration configuration)
    {
        // Any non-blank CorpId turns WeWork on. A missing key and a whitespace-only value both
        // count as off.
        return configuration.GetValue<string>("WeWork:CorpId").IsNotNullAndWhiteSpace();
    }

    public static bool IsFeiShuEnabled(this IConfiguration configuration)
    {
        return configuration.GetValue<string>("FeiShu:AppId").IsNotNullAndWhiteSpace();
    }

    public static bool IsSSOEnabled(this IConfiguration configuration)
    {
        return configuration.GetValue<string>("SSO:AuthUrl").IsNotNullAndWhiteSpace();
    }

    /// <summary>
    /// 邮箱是否在白名单中
    /// </summary>
    /// <param name="configuration"></param>
    /// <param name="email"></param>
    /// <returns></returns>
    public static string GetEmailUserId(this IConfiguration configuration, string email)
    {
        if (email.IsNullOrWhiteSpace()) return string.Empty;
        string? whiteList = configuration.GetValue<string>("Email:WhiteList");
        if (whiteList.IsNullOrWhiteSpace()) return string.Empty;
        string lowemail = email.ToLower();
        return whiteList.ToLower().Split(',').Any(item => lowemail == item || lowemail.EndsWith("@" + item.TrimStart('@')))
            ? lowemail.Split("@").FirstOrDefault() ?? string.Empty
            : string.Empty;
    }

    public static bool IsThirdPartyUserEnabled(this IConfiguration configuration)
    {
        return configuration.IsSSOEnabled();
    }

    /**
     * SSO启用情况下是否启用了编辑头像
     */
    public static bool IsAvatarEditable(this IConfiguration configuration)
    {
        // The logic is inverted: editing is allowed while the key is blank or missing, and any
        // non-blank value disables it.
        return configuration.GetValue<string>("SSO:DisableEditAvatar").IsNullOrWhiteSpace();
    }

    public static bool IsConsulEnabled(this IConfiguration configuration)
    {
        return configuration.GetValue<string>("Consul:Address").IsNotNullAndWhiteSpace();
    }

    public static bool DisableJobs(this IConfiguration configuration)
    {
        // Any non-blank value returns true, whatever its content.
        return configuration.GetValue<string>("DisabledJobs").IsNotNullAndWhiteSpace();
    }

    public static string GetSwaggerLevel(this IConfiguration configuration)
    {
        return configuration.GetValue<string>("Swagger:ShowLevel");
    }

    public static void RegisterActors<T>(this IServiceCollection services,
        params Assembly[] assemblies)
        where T : class, IActorProvider
    {
        // The system is created once, at registration time. The singleton factory only attaches
        // the resolving provider to it.
        ActorSystem system = new();
        services.AddSingleton(provider => system.WithServiceProvider(provider));
        services.AddSingleton<INorvoRixActorService, NorvoRixActorService>();
        services.AddSingleton<IActorProvider, T>();
        // With no assemblies given, the executing and entry assemblies are scanned. The entry
        // assembly is assumed to exist.
        var types = assemblies.Length == 0
            ? Assembly.GetExecutingAssembly().GetTypes().Concat(Assembly.GetEntryAssembly()!.GetTypes()).ToArray()
            : assemblies.SelectMany(assembly => assembly.GetTypes()).ToArray();
        // Types are matched by an interface named "IActor", not by a type reference. Each match is
        // added as transient so it can be built from the container.
        var actorTypes = types.Where(type => !type.IsAbstract && type.GetInterface("IActor") != null);
        foreach (Type? type in actorTypes)
        {
            services.AddTransient(type);
        }
    }
}
