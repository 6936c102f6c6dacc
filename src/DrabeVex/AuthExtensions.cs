/*
 * Registers the app's authentication, with a policy scheme named "MultiAuthSchemes" as the default
 * that forwards each request to either "Less" or the cookie scheme. The cookie scheme answers
 * unauthenticated and forbidden requests with JSON status codes under /api and with redirects
 * elsewhere. When SSO is enabled, an external scheme named "oidc" is added, either plain OAuth
 * with a manual user-info call or OpenID Connect, chosen by SSOOptions.UseOidc. Both variants sign
 * in through the cookie scheme and log the account. A cookie policy hook adjusts SameSite on every
 * cookie write and delete.
 */
using AspNetCore.AuthLess;
using Flurl;
using DrabeVex.Application.Exceptions;
using DrabeVex.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OAuth;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.Extensions.DependencyInjection;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;

namespace DrabeVex;

public static class AuthExtensions
{
    /// <summary>
    /// Runs for each cookie appended or deleted under the cookie policy, and lowers SameSite to
    /// Unspecified only when IsAndroid8 reports true; other requests keep their cookie options
    /// unchanged.
    /// </summary>
    static void CheckSameSite(HttpContext context, CookieOptions options)
    {
        if (context.Request.IsAndroid8())
        {
            options.SameSite = SameSiteMode.Unspecified;
        }
    }

    /// <summary>
    /// 添加验证相关服务。
    /// </summary>
    /// <param name="services">服务集合</param>
    /// <param name="config">应用配置</param>
    public static void AddMultiAuthSchemas(this IServiceCollection services, IConfiguration config)
    {
        services.AddScoped<IUserRolesResolver, UserRolesResolver>();
        services.Configure<CookiePolicyOptions>(options =>
        {
            // Unspecified as the minimum means the policy never raises a cookie's SameSite, so the
            // Android hook below is the only adjustment.
            options.MinimumSameSitePolicy = SameSiteMode.Unspecified;
            options.OnAppendCookie = cookieContext =>
                CheckSameSite(cookieContext.Context, cookieContext.CookieOptions);
            options.OnDeleteCookie = cookieContext =>
                CheckSameSite(cookieContext.Context, cookieContext.CookieOptions);
        });
        // Read once at registration, so the set of schemes is fixed for the app's lifetime.
        bool useSSO = config.IsSSOEnabled();
        // This default scheme name must match the policy scheme added at the end, which does the
        // actual per-request forwarding.
        var builder = services.AddAuthentication("MultiAuthSchemes")
            .AddLess(options =>
            {
                options.ForwardSignIn = "/login".WithReturnCurrentUrl();
                options.TrustCode = LeanApp.FingerPrint;
            })
            .AddCookie(CookieAuthenticationDefaults.AuthenticationScheme, options =>
            {
                options.Events.OnRedirectToLogin = (context) =>
                {
                    // True only for GET requests under /api/files; StartsWithSegments matches
                    // whole segments, so /api/files/7 counts but /api/filesx does not.
                    bool script = context.Request.Path.StartsWithSegments("/api/files") &&
                                  context.Request.Method == HttpMethod.Get.Method;
                    // Other API calls get a 401 with a JSON message ("not logged in or identity
                    // expired") instead of a redirect, so script callers can react themselves.
                    if (context.Request.Path.StartsWithSegments("/api") && !script)
                    {
                        context.Response.StatusCode = 401;
                        context.Response.ContentType = "application/json; charset=utf-8";
                        return context.Response.WriteAsync("{\"message\":\"未登录或身份已过期\"}");
                    }

                    // For file downloads, the return URL nests the current URL inside
                    // /file-download, so after login the browser lands on /file-download, which
                    // still carries the original file address.
                    var url = script
                        ? "/login".WithReturnUrl("/file-download".WithReturnCurrentUrl())
                        : "/login".WithReturnCurrentUrl();
                    context.Response.Redirect(url);
                    return Task.CompletedTask;
                };
                options.Events.OnRedirectToAccessDenied = (context) =>
                {
                    // API requests get a 403 with a serialized PreconditionException
                    // ("insufficient permissions"); page requests are sent to the site root.
                    if (context.Request.Path.StartsWithSegments("/api"))
                    {
                        context.Response.StatusCode = 403;
                        return context.Response.WriteAsJsonAsync(new PreconditionException("您的权限不足", HttpStatusCode.Forbidden));
                    }
                    else
                    {
                        context.Response.Redirect("/");
                    }

                    return Task.CompletedTask;
                };
                // Defaults to 30 minutes when the key is missing; with sliding expiration a
                // request after minute 15 reissues the cookie for another 30, while 30 idle
                // minutes end the session.
                var minutes = config.GetValue("CookieExpireMinutes", 30);
                options.ExpireTimeSpan = TimeSpan.FromMinutes(minutes);
                options.SlidingExpiration = true;
            });
        if (useSSO)
        {
            // The SSO section must exist when SSO is enabled, since sso is dereferenced without a
            // null check.
            var sso = config.GetSection("SSO").Get<SSOOptions>();
            if (!sso!.UseOidc)
            {
                // Named "oidc" in both branches, so anything challenging "oidc" works whichever
                // protocol is configured.
                builder.AddOAuth("oidc", options =>
                {
                    options.ClientId = sso.ClientId;
                    options.ClientSecret = sso.ClientSecret;
                    options.AuthorizationEndpoint = sso.AuthUrl.AppendPathSegment(sso.AuthorizeEndpoint);
                    options.TokenEndpoint = sso.AuthUrl.AppendPathSegment(sso.TokenEndpoint);
                    options.UserInformationEndpoint = sso.AuthUrl.AppendPathSegment(sso.UserInformationEndpoint);
                    // The external login finishes by writing the cookie scheme's ticket, and
                    // SaveTokens stores the provider tokens in that ticket's properties.
                    options.SignInScheme = CookieAuthenticationDefaults.AuthenticationScheme;
                    options.SaveTokens = true;
                    options.CallbackPath = new PathString(sso.CallbackPath);
                    if (sso.UntrustedHttps)
                    {
                        options.CorrelationCookie.SameSite = SameSiteMode.Unspecified;
                        options.CorrelationCookie.HttpOnly = true;
                        options.CorrelationCookie.SecurePolicy = CookieSecurePolicy.SameAsRequest;
                        var handler = new HttpClientHandler
                        {
                            ServerCertificateCustomValidationCallback = (_, _, _, _) => true
                        };
                        options.BackchannelHttpHandler = handler;
                    }

                    // Maps the configured JSON key to NameIdentifier only when it is non-blank;
                    // the ticket handler below reads that claim.
                    if (sso.ClaimNameIdentifier?.IsNotNullAndWhiteSpace() ?? false)
                    {
                        options.ClaimActions.MapJsonKey(ClaimTypes.NameIdentifier, sso.ClaimNameIdentifier);
                    }

                    if (sso.Scopes?.IsNotNullAndWhiteSpace() ?? false)
                    {
                        // Entries are added as written, so "openid, profile" yields a scope with a
                        // leading space.
                        var scopes = sso.Scopes.Split(",");
                        foreach (var scope in scopes)
                        {
                            options.Scope.Add(scope);
                        }
                    }


                    // Fetches the user-info endpoint with the bearer access token, applies the
                    // claim actions to the JSON root to fill the identity, then logs the
                    // NameIdentifier value; a non-success status throws and fails the sign-in.
                    options.Events.OnCreatingTicket = async context =>
                    {
                        var request =
                            new HttpRequestMessage(HttpMethod.Get, context.Options.UserInformationEndpoint);
                        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        request.Headers.Authorization =
                            new AuthenticationHeaderValue("Bearer", context.AccessToken);

                        using var response =
                            await context.Backchannel.SendAsync(request, HttpCompletionOption.ResponseHeadersRead,
                                context.HttpContext.RequestAborted);
                        response.EnsureSuccessStatusCode();

                        var responseContent = await response.Content.ReadAsStringAsync();
                        var json = System.Text.Json.JsonDocument.Parse(responseContent);
                        context.RunClaimActions(json.RootElement);

                        // Requires a NameIdentifier claim after the claim actions run; without one
                        // this throws.
                        var account =
                            context.Identity!.Claims.FirstOrDefault(c => c.Type == ClaimTypes.NameIdentifier)!.Value;
                        Console.WriteLine("账号 {0} 登录成功", account);
                        context.Request.SaveLoginLog(account, "Oauth2 授权登录");
                    };
                    // HandleResponse stops the default failure handling, so the redirect to
                    // /login?from=logout becomes the response.
                    options.Events.OnRemoteFailure = async context =>
                    {
                        Console.WriteLine("OAuth 登录失败: " + context.Failure.Message);
                        context.Response.Redirect("/login?from=logout");
                        context.HandleResponse();
                        await Task.CompletedTask;
                    };
                });
            }
            else
            {
                builder.AddOpenIdConnect("oidc", options =>
                {
                    // Authority is used to discover the provider's endpoints; RequireHttps from
                    // configuration governs whether that metadata must come over HTTPS.
                    options.Authority = sso.AuthUrl;
                    options.ClientId = sso.ClientId;
                    options.ClientSecret = sso.ClientSecret;
                    options.ResponseType = sso.ResponseType;
                    options.RequireHttpsMetadata = sso.RequireHttps;
                    // Makes the handler call the user-info endpoint, which is what triggers
                    // OnUserInformationReceived.
                    options.GetClaimsFromUserInfoEndpoint = true;
                    options.SignInScheme = CookieAuthenticationDefaults.AuthenticationScheme;
                    options.SaveTokens = true;
                    if (sso.ClaimNameIdentifier?.IsNotNullAndWhiteSpace() ?? false)
                    {
                        options.ClaimActions.MapJsonKey(ClaimTypes.NameIdentifier, sso.ClaimNameIdentifier);
                    }

                    if (sso.LogoutUrl.IsNotNullAndWhiteSpace())
                    {
                        options.SignedOutRedirectUri = sso.LogoutUrl;
                    }

                    if (sso.Scopes?.IsNotNullAndWhiteSpace() ?? false)
                    {
                        var scopes = sso.Scopes.Split(",");
                        foreach (var scope in scopes)
                        {
                            options.Scope.Add(scope);
                        }
                    }


                    options.Events.OnUserInformationReceived = async context =>
                    {
                        // Reads the account from the user-info JSON under the key from
                        // ClaimNameIdentifier, with "name" passed to WithDefault.
                        var account = context.User.RootElement.GetString(sso.ClaimNameIdentifier.WithDefault("name"));
                        Console.WriteLine("账号 {0} 登录成功", account);
                        context.Request.SaveLoginLog(account, "Oidc 授权登录");
                        await Task.CompletedTask;
                    };
                    // Unlike the OAuth branch, failures are not written to the console.
                    options.Events.OnRemoteFailure = async context =>
                    {
                        context.HandleResponse();
                        context.Response.Redirect("/login?from=logout");
                        await Task.CompletedTask;
                    };
                });
            }
        }

        // The selector picks per request: "Less" when ShouldUseAuthLess holds, otherwise cookies;
        // "oidc" is never selected here and is reached only by an explicit challenge.
        builder.AddPolicyScheme("MultiAuthSchemes", CookieAuthenticationDefaults.AuthenticationScheme, options =>
        {
            //基于选择的人证件来决定使用哪种验证方案
            options.ForwardDefaultSelector = context =>
                context.Request.ShouldUseAuthLess(config) ? "Less" : CookieAuthenticationDefaults.AuthenticationScheme;
        });
    }
}
