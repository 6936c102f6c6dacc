/*
 * On endpoints that carry AuthorizeAttribute metadata and for authenticated users, loads the user
 * record through IIdentityService by the identifier claim. A disabled user is signed out of the
 * Cookies scheme and redirected to login, which stops the pipeline. Otherwise the user's roles are
 * added as role claims to the current identity, unless the request carries the X-UserId header,
 * and the request continues.
 */
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace DrabeVex.Application.Behaviors;

public class UserRoleClaimsMiddleware
{
    private readonly RequestDelegate _next;
    private readonly IIdentityService _identityService;
    private readonly IConfiguration _config;
    private readonly string AuthLessHeader = "X-UserId";

    public UserRoleClaimsMiddleware(RequestDelegate next, IIdentityService identityService, IConfiguration config)
    {
        _next = next;
        _identityService = identityService;
        _config = config;
    }

    public async Task Invoke(HttpContext context)
    {
        // False only after a disabled-user redirect, when the response is already set.
        if (await CheckAndSetAuthLessHeader(context))
            await _next(context);
    }
    
    private string GetIdentifier(ClaimsPrincipal user)
    {
        var ssoIdentifier = _config.GetValue<string>("SSO:ClaimNameIdentifier");
        // The SSO claim name is used only when SSO is enabled, the setting is present and the user
        // carries that claim; otherwise the standard name identifier claim is read.
        if (DrabeVex.DependencyInjection.IsSSOEnabled(_config) && ssoIdentifier.IsNotNullAndWhiteSpace()
            && user != null && user.Claims.Any(c => c.Type == ssoIdentifier))
        {
            return ssoIdentifier;
        }

        return ClaimTypes.NameIdentifier;
    }

    private async Task<bool> CheckAndSetAuthLessHeader(HttpContext context)
    {
        var headers = context.Request.Headers;
        var requireAuthorization = context.GetEndpoint()?.Metadata?.GetMetadata<AuthorizeAttribute>() != null;
        if (requireAuthorization)
        {
            if (context.User?.Identity?.IsAuthenticated ?? false)
            {
                var identifier = GetIdentifier(context.User);
                var userId = context.User.FindFirstValue(identifier);
                if (context.User.Identity is ClaimsIdentity ci)
                {
                    var user = await _identityService.GetUserAsync(userId);
                    if (user != null && user.IsDisabled)
                    {
                        await context.SignOutAsync("Cookies").ConfigureAwait(false);
                        context.Response.Redirect("/login".WithReturnCurrentUrl());
                        return false;
                    }

                    if (user != null && !headers.ContainsKey(AuthLessHeader))
                    {
                        var roles = user.Roles ?? [];

                        foreach (var role in roles)
                        {
                            // The URI is the value of ClaimTypes.Role, so role checks later in
                            // this request see these claims; they live only on this request's
                            // identity.
                            ci.AddClaim(new Claim(
                                @"http://schemas.microsoft.com/ws/2008/06/identity/claims/role", role));
                        }

                        // Writes the array back, so a null Roles becomes an empty array.
                        user.Roles = roles;
                    }
                }
            }
        }
        return true;
    }
}
