using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Serilog;
using Serilog.Events;

namespace DrabeVex;

/// <summary>
/// The program's Serilog setup and its request logging.
/// </summary>
public static class LogHelper
{
    /// <summary>
    /// Sets up the logger: the "Serilog" settings section (levels, and further sinks such as
    /// WorkWechat), the console, and the application's name on every event.
    /// </summary>
    public static void ConfigSeriloger(string applicationName, IConfiguration configuration)
    {
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Information()
            .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
            .MinimumLevel.Override("Microsoft.Hosting.Lifetime", LogEventLevel.Information)
            .ReadFrom.Configuration(configuration)
            .Enrich.FromLogContext()
            .Enrich.WithProperty("Application", applicationName)
            .WriteTo.Console()
            .CreateLogger();
    }

    /// <summary>
    /// Adds the request's host, scheme, client address and user to its completion event.
    /// </summary>
    public static void EnrichFromRequest(IDiagnosticContext diagnosticContext, HttpContext httpContext)
    {
        var request = httpContext.Request;
        diagnosticContext.Set("RequestHost", request.Host.Value);
        diagnosticContext.Set("RequestScheme", request.Scheme);
        diagnosticContext.Set("ClientIP", httpContext.Connection.RemoteIpAddress?.ToString());
        diagnosticContext.Set("UserName", httpContext.User?.Identity?.Name);
    }

    /// <summary>
    /// Errors (an exception or a 5xx status) are logged as errors; requests to the named endpoints
    /// (e.g. the health checks) at the trace level; the rest as information.
    /// </summary>
    public static Func<HttpContext, double, Exception, LogEventLevel> GetLevel(LogEventLevel traceLevel, params string[] traceEndpointNames)
        => (httpContext, _, exception) =>
        {
            if (exception != null || httpContext.Response.StatusCode > 499)
            {
                return LogEventLevel.Error;
            }
            var endpointName = httpContext.GetEndpoint()?.DisplayName;
            return endpointName != null && traceEndpointNames.Any(name => string.Equals(name, endpointName, StringComparison.Ordinal))
                ? traceLevel
                : LogEventLevel.Information;
        };
}
