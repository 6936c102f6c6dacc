using DrabeVex.Application;
using DrabeVex.Application.Behaviors;
using DrabeVex.Events;
using DrabeVex.Services;
using DrabeVex.SSE;
using DrabeVex.Web.Middlewares;
using Flurl.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.FileProviders;
using System.Runtime.Loader;

namespace DrabeVex;

/// <summary>
/// Joins the parts of the program: their services, then the request pipeline. Program runs it
/// once the settings check and the database upgrade have passed.
/// </summary>
public class Startup
{
    /// <summary>
    /// Settings that must be in place before anything else runs: Dapper's and Npgsql's (before any
    /// query), and Flurl's JSON.
    /// </summary>
    public static void Init(IConfiguration config)
    {
        config.SetupDatabase();
        FlurlHttp.Clients.ConfigNoProxyHttpClient();
    }

    public static void ConfigureServices(IServiceCollection services, IConfiguration config)
    {
        LoadPlugins();
        services.AddHttpContextAccessor();
        services.AddHealthChecks();
        // The file and template endpoints allow any origin ("AllowAll").
        services.AddCors(options => options.AddPolicy("AllowAll", policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
        services.Configure<AppSettings>(config);
        services.Configure<SSOOptions>(config.GetSection("SSO"));
        services.Configure<EmailOptions>(config.GetSection("Email"));

        services.AddCache(config);
        services.AddDatabase();
        services.RegisterMediator();
        services.AddEventConsumers(config);
        services.RegisterActors<PostgresActorProvider>();
        services.AddLicense();
        services.AddFileServer(config);
        services.AddSSE(config);
        services.AddDetection();
        services.AddWebServices(config);
        services.AddControllersAndViewsWithOptions(config);
        services.AddAppServices(config);
    }

    /// <summary>
    /// The plug-ins (DrabeVex.*.dll beside the program) are loaded first, so that the handlers,
    /// consumers and controllers that the parts look for in the DrabeVex assemblies include theirs.
    /// </summary>
    private static void LoadPlugins()
    {
        var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name).ToHashSet();
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "DrabeVex.*.dll"))
        {
            if (!loaded.Contains(Path.GetFileNameWithoutExtension(file)))
            {
                AssemblyLoadContext.Default.LoadFromAssemblyPath(file);
            }
        }
    }

    public static void Configure(WebApplication app, IHostApplicationLifetime lifetime)
    {
        var config = app.Configuration;
        AppServicesHelper.Services = app.Services;
        app.UseForwardedHeaders();
        app.UseStaticFiles(new StaticFileOptions { FileProvider = new ManifestEmbeddedFileProvider(typeof(Program).Assembly, "wwwroot") });
        app.UsePlugins();

        if (config.GetSwaggerLevel().IsNotNullAndWhiteSpace())
        {
            app.UseOpenApi();
            app.UseSwaggerUi();
        }
        app.UseMiddleware<SystemSetupCheckMiddleware>();
        app.UseSnackCaseQueryString();
        app.UseCustomExceptionHandler();
        app.UseCustomRequestLogging();
        app.UseMiddleware<NotSupportClientCheckMiddleware>();
        app.UseResponseCompression();

        app.UseRouting();
        app.UseCors();
        app.UseCookiePolicy();
        app.UseAuthentication();
        // The stored roles join the signed-in user's identity before the endpoint's roles are checked.
        app.UseMiddleware<UserRoleClaimsMiddleware>();
        app.UseAuthorization();
        app.UseMiddleware<LicenseCheckMiddleware>();

        app.UseSSE(config);
        app.UseJobs(config);
        app.UseDefaultEndpoints();
    }
}
