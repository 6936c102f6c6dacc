/*
 * Extensions for paging queries, retrying HTTP calls, building jump links and choosing a login
 * flow per request. The login checks pair a feature flag with a client marker: "lark" or an
 * X-FeiShu header for FeiShu, and "wxwork" for WeWork, both found in the User-Agent without regard
 * to case. `SignInAsync` issues the persistent cookie whose identifier claim `CurrentUserService`
 * reads by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Dapper.Smoothie;
using Flurl;
using Flurl.Http;
using DrabeVex.Application;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using Polly.Retry;
using Wangkanai.Detection.Models;
using Wangkanai.Detection.Services;

namespace DrabeVex;

public static class WebExtensions
{
    public static DbSet<T> Paged<T, TRequest>(this DbSet<T> dbSet, TRequest request)
        where TRequest : IPageFilter
    {
        // Page is 1-based. For example, Page 3 with Limit 20 skips 40 rows and takes 20.
        return dbSet.Limit(request.Limit, (request.Page - 1) * request.Limit);
    }

    public static async Task<string> WithHttpRetry(this Func<Task<string>> task, int retryCount = 3)
    {
        // There are retryCount retries after the first attempt. Waits grow as 10 s, 20 s, then 30
        // s, so the default adds up to 60 s. After the last retry the exception propagates.
        AsyncRetryPolicy policy = Policy.Handle<FlurlHttpTimeoutException>().Or<FlurlHttpException>()
            .WaitAndRetryAsync(retryCount, retryAttempt => TimeSpan.FromSeconds(retryAttempt * 10),
                (ex, time, retryAttempt) => { });
        return await policy.ExecuteAsync(task);
    }

    public static string GetJumpUrl(this string todoId)
    {
        // The id is concatenated without encoding. For example, "abc" becomes "/jumps/abc/go".
        return "/jumps/" + todoId + "/go";
    }
}

public static partial class HttpContextExtensions
{
    public static bool ShouldUseFeiShuLogin(this HttpRequest request, IConfiguration config)
    {
        return config.IsFeiShuEnabled() &&
               (request.Headers.ContainsKey("X-FeiShu") ||
                request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("lark")));
    }

    public static bool ShouldUseWeWorkLogin(this HttpRequest request, IConfiguration config)
    {
        return config.IsWeWorkEnabled() &&
               request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("wxwork"));
    }

    public static bool ShouldUseSSOLogout(this HttpRequest request, IConfiguration config)
    {
        // SSO logout applies unless the request comes from an enabled FeiShu or WeWork client. It
        // is the complement of `ShouldHideLogout` whenever SSO is on.
        return config.IsSSOEnabled() &&
               !(config.IsWeWorkEnabled() && request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("wxwork"))) &&
               !(config.IsFeiShuEnabled() && request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("lark")));
    }

    public static bool ShouldHideLogout(this HttpRequest request, IConfiguration config)
    {
        return (config.IsFeiShuEnabled() &&
                request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("lark"))) ||
               (config.IsWeWorkEnabled() && request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("wxwork")));
    }

    public static bool ShouldUseAuthLess(this HttpRequest request, IConfiguration config)
    {
        var headers = request.Headers;
        // Both headers must be present, and X-Less must equal the application fingerprint exactly.
        return headers.ContainsKey("X-UserId") && headers.ContainsKey("X-Less") &&
               headers["X-Less"] == LeanApp.FingerPrint;
    }

    public static bool ShouldUseCookieAuth(this HttpRequest request, IConfiguration config)
    {
        // This is the `ShouldHideLogout` condition further limited to SSO being enabled.
        return config.IsSSOEnabled() &&
               ((config.IsFeiShuEnabled() &&
                 request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("lark"))) ||
                (config.IsWeWorkEnabled() && request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("wxwork"))));
    }

    public static async Task SignInAsync(this HttpRequest request, string userId, string? name, string? remark)
    {
        // These claim types match the default name and nameidentifier URIs, so
        // `CurrentUserService` resolves UserId from this cookie.
        List<Claim> claims = new List<Claim>
        {
            new(@"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", name),
            new(@"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", userId)
        };

        ClaimsIdentity claimsIdentity =
            new(claims, "Cookies");

        AuthenticationProperties authProperties = new()
        {
            IsPersistent = true
        };

        ClaimsPrincipal? principal = new(claimsIdentity);
        await request.HttpContext.SignInAsync("Cookies", principal, authProperties);
        // The login is logged only after the cookie has been issued. A failed sign-in throws
        // before any log entry is written.
        request.SaveLoginLog(userId, remark);
    }

    public static bool IsMobile(this Microsoft.AspNetCore.Http.HttpRequest request)
    {
        IDetectionService d = request.HttpContext.RequestServices.GetRequiredService<IDetectionService>();
        // Tablets count as mobile.
        return d.Device.Type == Device.Mobile || d.Device.Type == Device.Tablet;
    }

    public static bool IsAndroid8(this HttpRequest request)
    {
        IDetectionService d = request.HttpContext.RequestServices.GetRequiredService<IDetectionService>();
        // Matches Android whose major version is below 9, so versions 8 and earlier.
        return d.Platform.Name == Platform.Android && d.Platform.Version.Major < 9;
    }

    public static bool IsIE(this Microsoft.AspNetCore.Http.HttpRequest request)
    {
        IDetectionService d = request.HttpContext.RequestServices.GetRequiredService<IDetectionService>();
        return d.Browser.Name == Browser.InternetExplorer;
    }
}
