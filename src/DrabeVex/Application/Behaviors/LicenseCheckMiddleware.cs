/*
 * Checks the license on selected requests once system setup is complete, sending
 * CheckLicenseCommand through MediatR and recording the outcome in HttpContext.Items. A POST, PUT
 * or DELETE request whose items hold license errors gets status 412 and a JSON body built from the
 * first error, and never reaches the next middleware. A static expiry flag, shared by all
 * requests, narrows the API whitelist for later requests.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace DrabeVex.Application.Behaviors;

public class LicenseCheckMiddleware
{
    private static readonly string PathBlackList = @"^/(work|dashboard|project|message|system-management|api)";
    private static readonly string[] BlockMethods = new[] { "post", "put", "delete" };
    private readonly RequestDelegate _next;
    private readonly ISender _sender;
    /// <summary>
    /// Static, so the latest check in any request decides which API paths later requests may write
    /// to.
    /// </summary>
    private static bool _licenseExpired = false;

    public LicenseCheckMiddleware(RequestDelegate next, ISender sender)
    {
        _next = next;
        _sender = sender;
    }

    static bool ShouldCheckPath(string path, string method)
    {
        if (path.StartsWith("/api"))
        {
            // When expired, only /api/setup stays exempt, so writes to /api/users/disable-users
            // are checked too; the caller passes the path already lowercased.
            var apiWhitelist = _licenseExpired
                ? @"^/api/setup"
                : @"^/api/(setup|users/disable-users)";

            return !path.RegexIsMatch(apiWhitelist)
                   && BlockMethods.Contains(method);
        }

        // Matching pages are checked for every method, yet only writes are blocked below, so a GET
        // /dashboard with license errors still proceeds.
        return path.RegexIsMatch(PathBlackList);
    }

    public async Task Invoke(HttpContext context)
    {
        var path = context.Request.Path.ToString().ToLower();
        var method = context.Request.Method.ToLower();

        // 系统未安装完成之前，不检查许可
        if (SystemSetup.IsSytemSetupCompleted && ShouldCheckPath(path, method) && !context.Items.ContainsKey("X-License"))
        {
            var result = await _sender.Send(new CheckLicenseCommand());
            if (!result.IsValid)
            {
                // Expired only when a remaining period is known and is below one check interval:
                // with a 30-minute interval, 10 minutes left gives true, while no period gives
                // false.
                _licenseExpired = result.RemainingPeriod.HasValue &&
                                  result.RemainingPeriod.Value < TimeSpan.FromMinutes(LeanApp.LicenseCheckIntervalMinutes);

                context.Items.Add("X-License-Errors", result.Errors);
            }
            else
            {
                _licenseExpired = false;
                context.Items.Add("X-License-Period", result.RemainingPeriod.Value);
            }

            // Marks this request as checked, so a request whose items already hold this key skips
            // the check.
            context.Items.Add("X-License", true);
        }

        if (context.Items.ContainsKey("X-License-Errors") && BlockMethods.Contains(method))
        {
            context.Response.StatusCode = 412;
            var errors = context.Items["X-License-Errors"] as string[];
            await context.Response.WriteAsJsonAsync(
                new PreconditionException(errors.First(), HttpStatusCode.PreconditionFailed));
            return;
        }

        await _next(context);
    }
}
