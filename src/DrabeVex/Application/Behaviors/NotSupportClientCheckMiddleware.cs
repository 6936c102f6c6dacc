/*
 * Redirects GET page requests that IsIE flags to /not-support, carrying the current URL as a
 * return address; other requests pass on unchanged.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace DrabeVex.Application.Behaviors;

public class NotSupportClientCheckMiddleware
{
    private readonly RequestDelegate _next;
    private static readonly string PathBlackList = @"^/(assets|api|not-support)";

    public NotSupportClientCheckMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    static bool ShouldCheckPath(string path, string method)
    {
        // Excluding /not-support keeps the redirect target from being redirected again, and assets
        // and API calls are never redirected.
        return method == "get" && !path.RegexIsMatch(PathBlackList);
    }

    public async Task Invoke(HttpContext context)
    {
        var path = context.Request.Path.ToString().ToLower();
        var method = context.Request.Method.ToLower();

        if (ShouldCheckPath(path, method) && context.Request.IsIE())
        {
            context.Response.Redirect("/not-support".WithReturnCurrentUrl());
            return;
        }

        await _next(context);
    }
}
