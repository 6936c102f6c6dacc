/*
 * Routes page requests by setup state: an invalid setup sends every page to /setup-error, an
 * unfinished one sends them to /setup, and a finished one turns both setup pages back to the root.
 * API requests skip all of this.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace DrabeVex.Application.Behaviors;

public class SystemSetupCheckMiddleware
{
    private readonly RequestDelegate _next;

    public SystemSetupCheckMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task Invoke(HttpContext context)
    {
        // Lowercased, so /Setup and /setup compare equal.
        var path = context.Request.Path.ToString().ToLower();

        if (path.StartsWith("/api"))
        {
            await _next(context);
            return;
        }

        // The path test keeps /setup-error from redirecting to itself.
        if (SystemSetup.IsInvalid && path != "/setup-error")
        {
            context.Response.Redirect("/setup-error");
            return;
        }

        // Until setup is done, every page request is sent to the setup page.
        if (!SystemSetup.IsInvalid && !SystemSetup.IsSytemSetupCompleted && path != "/setup")
        {
            context.Response.Redirect("/setup");
            return;
        }

        if (SystemSetup.IsSytemSetupCompleted)
        {
            if (path == "/setup" || path == "/setup-error")
            {
                context.Response.Redirect("/");
                return;
            }
        }

        await _next(context);
    }
}
