/*
 * Serves static files for plugins from GET requests under "/_content/{key}/…", where each plugin's
 * files come from an IFileProvider registered under that key. For "/_content/Foo/app.js" the key
 * is "foo". The first request for a key checks it against the registered plugins' RouteKey
 * prefixes, builds a StaticFileMiddleware rooted at that prefix, and caches it. Later requests for
 * the same key use the cached instance without checking again.
 */
using System.Collections.Concurrent;

using DrabeVex.Plugins;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;


namespace DrabeVex.Web.Middlewares;



/// <summary>
/// 提供插件静态文件的中间件。
/// </summary>
public class DynamicPluginFileMiddleware(RequestDelegate next, IWebHostEnvironment hostingEnv,
    ILoggerFactory loggerFactory, IServiceProvider serverProvider)
{
    private readonly RequestDelegate _next = next;
    private readonly IWebHostEnvironment _hostingEnv = hostingEnv;
    private readonly ILoggerFactory _loggerFactory = loggerFactory;
    private readonly IServiceProvider _serverProvider = serverProvider;
    private readonly ILogger<DynamicPluginFileMiddleware> _logger = loggerFactory.CreateLogger<DynamicPluginFileMiddleware>();
    /// <summary>
    /// Holds one StaticFileMiddleware per lowercased plugin key and is shared by every request.
    /// </summary>
    private readonly ConcurrentDictionary<string, StaticFileMiddleware> _cache = [];


    public async Task InvokeAsync(HttpContext context)
    {
        var path = context.Request.Path.ToString();
        if (context.Request.Method.ToLower() == "get" && path.StartsWith("/_content"))
        {
            // Takes the first path segment after "/_content/" and lowercases it, so the cache and
            // the keyed lookup ignore case.
            var targetKey = path.Replace("/_content/", string.Empty).Split("/").FirstOrDefault()?.ToLower();

            if (_cache.ContainsKey(targetKey!))
            {
                var existed = _cache[targetKey!];
                await existed.Invoke(context);
                return;
            }

            var plugins = _serverProvider.GetServices<IPlugins>();
            var startPaths = plugins.Select(p => $"/_content/{p.RouteKey}".ToLower()).ToHashSet();
            // A plain prefix test, so "/_content/foobar" also passes for a plugin whose RouteKey
            // is "foo".
            var isPluginPath = startPaths.Any(p => path.ToLower().StartsWith(p));
            if (!isPluginPath)
            {
                await _next(context);
                return;
            }

            var fileProvider = _serverProvider.GetKeyedService<IFileProvider>(targetKey);
            if (fileProvider != null)
            {
                var options = new StaticFileOptions()
                {
                    FileProvider = fileProvider,
                    RequestPath = $"/_content/{targetKey}"
                };

                var middleware = new StaticFileMiddleware(_next, _hostingEnv, Options.Create(options), _loggerFactory);
                await middleware.Invoke(context);
                // The middleware is cached only after a provider was found and the file request
                // was served. When no provider is registered for the key, control falls through to
                // the next middleware.
                _cache.TryAdd(targetKey!, middleware);
                return;
            }
        }

        await _next(context);
    }
}
