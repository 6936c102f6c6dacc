/*
 * Configures MVC for the site: the HTML encoder, controllers with views, snake-case Newtonsoft
 * JSON, a global authorisation filter, an extra view location and plug-in discovery. Discovery
 * scans the loaded DrabeVex assemblies and creates each one's first plug-in class. It lets that
 * plug-in add its own services and registers the instance as a singleton. An assembly with
 * embedded resources also gets its wwwroot exposed as a file provider keyed by its lowercased
 * RouteKey. UsePlugins adds the middleware that serves requests through those providers.
 */
using DrabeVex.Plugins;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using DrabeVex.Serialization;
using DrabeVex.Middlewares;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.WebEncoders;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.Extensions.FileProviders;
using System.Text.Unicode;
using System.Text.Encodings.Web;
using DrabeVex.Web.Middlewares;
using DrabeVex;

namespace DrabeVex;

public static class PluginExtensions
{
    /// <summary>
    /// This method is private and runs only at the end of AddControllersAndViewsWithOptions, on
    /// that method's MVC builder.
    /// </summary>
    private static void AddPlugins(this IMvcBuilder builder, IServiceCollection services, IConfiguration configuration)
    {
        // Only loaded assemblies whose name starts with DrabeVex are scanned; an assembly not yet
        // loaded at startup is skipped.
        var assemblies = AppDomain.CurrentDomain.GetAssemblies()
            .Where(em => em.FullName.StartsWith("DrabeVex")).DistinctBy(em => em.FullName).ToArray();
        foreach (var assembly in assemblies)
        {
            // A plug-in's controllers are found only when its assembly is one of MVC's parts; one
            // loaded beside the program (Startup.LoadPlugins) is not, until it is added here.
            if (ConfigPlugin(services, assembly, configuration)
                && !builder.PartManager.ApplicationParts.OfType<AssemblyPart>().Any(p => p.Assembly == assembly))
            {
                builder.AddApplicationPart(assembly);
            }
        }

        // Razor Pages get an authorisation filter as well, so pages also require authentication by
        // default.
        services.AddRazorPages().AddMvcOptions(options => options.Filters.Add(new AuthorizeFilter()));
    }


    /// <summary>
    /// Returns true only when the assembly has a concrete IPlugins class, an instance can be made,
    /// and its RouteKey is not blank. Only the first such class is used. Activator.CreateInstance
    /// needs a public parameterless constructor and throws without one.
    /// </summary>
    private static bool ConfigPlugin(IServiceCollection services, Assembly assembly, IConfiguration configuration)
    {
        var pluginType = typeof(IPlugins);
        var first = assembly.GetTypes().Where(t => pluginType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
            .FirstOrDefault();
        if (first == null)
        {
            return false;
        }
        var pluginName = assembly.GetName().Name;

        //反射创建

        var obj = Activator.CreateInstance(first) as IPlugins;
        if (obj == null)
        {
            return false;
        }
        if (obj.RouteKey.IsNullOrWhiteSpace())
        {
            return false;
        }

        // The plug-in registers its services before its own instance is added as a singleton.
        obj.Configure(services, configuration);
        services.AddSingleton(obj);
        // Any manifest resource triggers the file provider. ManifestEmbeddedFileProvider throws
        // when the assembly carries no embedded file manifest.
        if (assembly.GetManifestResourceNames().Any())
        {
            services.AddKeyedSingleton<IFileProvider>(obj.RouteKey.ToLower(),
                new ManifestEmbeddedFileProvider(assembly, "wwwroot"));
        }
        return true;
    }

    public static void AddControllersAndViewsWithOptions(this IServiceCollection services, IConfiguration configuration)
    {
        // Basic Latin and CJK ideographs are written unescaped, so Chinese text in views is not
        // turned into numeric character references.
        services.Configure<WebEncoderOptions>(options =>
         options.TextEncoderSettings = new TextEncoderSettings([
             UnicodeRanges.BasicLatin,
             UnicodeRanges.CjkUnifiedIdeographs]));
        services.AddRazorPages();
        services.AddControllersWithViews(options =>
        {
            // Without this formatter, a null action result is serialised as a body instead of
            // becoming a 204 response.
            options.OutputFormatters.RemoveType<HttpNoContentOutputFormatter>();
            // DateTime values then bind through the remaining binder providers.
            options.ModelBinderProviders.RemoveType<DateTimeModelBinderProvider>();
            options.Filters.Add<GlobalValidatorInterceptor>();
        }).AddNewtonsoftJson(options =>
        {
            // Converters and the contract resolver are taken from the shared snake-case settings,
            // so JSON names and formats match the rest of the program.
            options.SerializerSettings.Converters = AppJsonSerializerSettings.SnakeCase.Converters;
            options.SerializerSettings.ContractResolver = AppJsonSerializerSettings.SnakeCase.ContractResolver;
        }).AddMvcOptions(options =>
            {
                // 添加全局授权
                options.Filters.Add(new AuthorizeFilter());
            }).AddRazorOptions(options =>
            {
                // The controllers' views kept under webui/Views/ (WorkPages' IssueApprove_Submit) are
                // found after those under Views/.
                options.ViewLocationFormats.Add("/webui/Views/{1}/{0}" + RazorViewEngine.ViewExtension);
            }).AddPlugins(services, configuration);



    }

    /// <summary>
    /// The plug-in file middleware is the only plug-in part added to the request pipeline.
    /// </summary>
    public static void UsePlugins(this IApplicationBuilder app)
    {
        app.UseMiddleware<DynamicPluginFileMiddleware>();
    }
}
