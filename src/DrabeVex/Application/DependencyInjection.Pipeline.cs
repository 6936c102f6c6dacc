/*
 * Extension methods that add Serilog request logging and the endpoint map to the ASP.NET Core
 * pipeline. The endpoint map covers Razor Pages, controllers and a health-check endpoint at /hc,
 * which writes its JSON report with the HealthChecks UI response writer.
 */
using HealthChecks.UI.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Serilog;
using Serilog.Events;

namespace DrabeVex.Application;

public static partial class DependencyInjection
{
    /// <summary>
    /// 配置http请求日志
    /// </summary>
    public static void UseCustomRequestLogging(this IApplicationBuilder app)
    {
        app.UseSerilogRequestLogging(opts =>
        {
            opts.EnrichDiagnosticContext = LogHelper.EnrichFromRequest;
            opts.GetLevel = LogHelper.GetLevel(LogEventLevel.Verbose, new[] { "Health checks" });
        });
    }

    /// <summary>
    /// 使用默认端点
    /// </summary>
    public static void UseDefaultEndpoints(this IApplicationBuilder app)
    {
        // UseEndpoints needs UseRouting to have been called earlier in the pipeline, so call this
        // method after it.
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapRazorPages();
            endpoints.MapControllers();
            endpoints.MapHealthChecks("/hc", new HealthCheckOptions
            {
                Predicate = _ => true,
                ResponseWriter = UIResponseWriter.WriteHealthCheckUIResponse
            });
        });
    }
}
