/*
 * Builds the current user's identity from the request's claims principal, reading it once at
 * construction. Under SSO, the configured identifier claim replaces the default name identifier,
 * but only when this user actually carries that claim. An avatar claim can also be configured.
 * Without an HTTP context, UserId is null, IsAdmin is false and Roles is empty.
 */
using System;
using System.Linq;
using System.Security.Claims;
using DrabeVex.Application.Interfaces;
using Microsoft.Extensions.Configuration;

namespace DrabeVex.Services;
using Microsoft.AspNetCore.Http;

public class CurrentUserService : ICurrentUserService
{
    public CurrentUserService(IHttpContextAccessor httpContextAccessor, IConfiguration config)
    {
        ClaimsPrincipal? user = httpContextAccessor.HttpContext?.User;
        var nameIdentifier = @"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier";
        if (config.IsSSOEnabled())
        {
            /* 如果指定了ClaimNameIdentifier,则使用该claim进行用户标识 */
            string ssoIdentifier = config.GetValue<string>("SSO:ClaimNameIdentifier");
            // The default identifier is kept when the configured claim is absent, so users without
            // it still resolve.
            if (ssoIdentifier.IsNotNullAndWhiteSpace() &&
                user?.Claims.Any(c => c.Type == ssoIdentifier) == true)
            {
                nameIdentifier = ssoIdentifier;
            }

            string avatarClaimName = config.GetValue<string>("SSO:ClaimAvatar");
            if (avatarClaimName.IsNotNullAndWhiteSpace())
            {
                Avatar = user?.FindFirstValue(avatarClaimName);
            }
        }

        UserId = user?.FindFirstValue(nameIdentifier);
        // Admin status comes from the principal's role check for "admin". Roles lists only claims
        // of the standard role type.
        IsAdmin = user?.IsInRole("admin") == true;
        Roles = user?.Claims.Where(p => p.Type == ClaimTypes.Role).Select(c => c.Value).ToArray() ?? Array.Empty<string>();
    }

    public bool IsAdmin { get; }

    public string? UserId { get; }

    public string? Avatar { get; }

    public string[] Roles { get; }
}
