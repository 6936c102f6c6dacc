/*
 * Handles browser sign-in and sign-out plus a few account endpoints. GET /login chooses between
 * third-party login redirects, SSO and the local form. POST /login runs LoginCommand through
 * Mediator, loads the user from the identity service and issues a cookie carrying the user's name
 * and id. Logout notifies the user's server-sent event connections and clears the cookie. It then
 * either signs out of OIDC or returns to /login with from=logout, so GET /login shows the form
 * instead of re-entering SSO.
 */
using Flurl;
using DrabeVex.Application;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.SSE;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NodaTime;
using NSwag.Annotations;
using System.Security.Claims;
using static Dapper.Smoothie.SqlMapperExtensions;

namespace DrabeVex.Controllers;

[Route("/api/auth")]
[OpenApiIgnore]
[OpenApiTag("登录模块")]
public class AuthController : ApiController
{
    readonly ICurrentUserService _currentUserService;
    readonly IIdentityService _identityService;
    readonly ISSEService _sse;
    readonly ILogger<AuthController> _logger;
    readonly IConfiguration _config;

    public AuthController(ICurrentUserService currentUserService, IIdentityService identityService, IConfiguration config, ILogger<AuthController> logger, ISSEService sse)
    {
        _logger = logger;
        _config = config;
        _identityService = identityService;
        _currentUserService = currentUserService;
        _logger = logger;
        _sse = sse;
    }

    /// <summary>
    /// The leading slash makes this route /login rather than /api/auth/login, while relative
    /// templates such as "claims" stay under /api/auth.
    /// </summary>
    [HttpGet("/login")]
    [AllowAnonymous]
    public IActionResult Login(string returnUrl = "/", [FromQuery] string from = "")
    {
        ViewBag.IsMobile = Request.IsMobile();
        // An already signed-in user always goes to the root, and returnUrl is ignored.
        if (HttpContext.User.Identity.IsAuthenticated)
        {
            return Redirect("/");
        }
        else
        {
            // The first matching check wins, and from=logout only suppresses the SSO redirect, not
            // the two third-party redirects.
            if (Request.ShouldUseWeWorkLogin(_config))
            {
                return Redirect("/api/wework/login".WithReturnUrl(returnUrl));
            }
            else if (Request.ShouldUseFeiShuLogin(_config))
            {
                return Redirect("/api/feishu/login".WithReturnUrl(returnUrl));
            }
            else if (_config.IsSSOEnabled() && from != "logout")
            {
                return Redirect("/oidc-login".WithReturnUrl(returnUrl));
            }
            return View("Login");
        }
    }

    [HttpGet("/oidc-login")]
    [Authorize(AuthenticationSchemes = "oidc")]
    public IActionResult SSOLogin(string returnUrl = "/")
    {
        // The oidc scheme challenges anonymous callers, so this body runs after sign-in; only a
        // local returnUrl is followed, and anything else falls back to the root.
        return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
    }

    [AllowAnonymous]
    [HttpPost("/login")]
    public async Task<IActionResult> Login([FromForm] LoginCommand cmd, [FromQuery] string? returnUrl = "/")
    {
        if (!ModelState.IsValid)
        {
            // The view is rendered without the submitted command, so the form comes back empty.
            return View();
        }

        var result = await Mediator.Send(cmd);

        if (!result.Success)
        {
            // Only the first error is shown, even if the command reports several.
            ModelState.AddModelError(string.Empty, result.Errors[0].Message);
            return View(cmd);
        }

        // The user is looked up again by account after the command succeeds, and a missing user
        // throws rather than re-rendering the form.
        var adUser = await _identityService.GetUserAsync(cmd.Account);
        if (adUser == null) throw new NotFoundException("未找到该用户");

        var claims = new List<Claim>
        {
            new Claim(ClaimTypes.Name, adUser.Name),
            new Claim(ClaimTypes.NameIdentifier, adUser.UserId),
        };

        // Passing the scheme as the authentication type is what makes the identity count as
        // authenticated.
        var claimsIdentity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);

        var authProperties = new AuthenticationProperties();
        Request.SaveLoginLog(adUser.UserId, "账号密码登录");

        await HttpContext.SignInAsync(
            CookieAuthenticationDefaults.AuthenticationScheme,
            new ClaimsPrincipal(claimsIdentity),
            authProperties);

        return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
    }

    [HttpGet("/connect-admin")]
    [AllowAnonymous]
    public IActionResult ConnectAdmin()
    {
        return View("ConnectAdmin");
    }

    [OpenApiOperation("退出登录", "退出登录")]
    [HttpGet("/logout")]
    public async Task<IActionResult> Logout([FromQuery] string? returnUrl, [FromQuery] string from = "")
    {
        // Anonymous callers skip the notification, but the cookie is still cleared.
        if (CurrentUserId.IsNotNullAndWhiteSpace())
        {
            await _sse.SendUserAsync(CurrentUserId, "logout");
        }

        await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
        // With SSO on, the login page would sign the user straight back in: an OIDC provider signs
        // the user out too and sends the browser on to SSO:LogoutUrl (SignedOutRedirectUri), and
        // otherwise the login page shows its form.
        if (Request.ShouldUseSSOLogout(_config))
        {
            // The cookie is already gone, and SignOut("oidc") hands the redirect to the OIDC
            // handler.
            if (_config.GetValue<bool>("SSO:UseOidc")) return SignOut("oidc");
            from = "logout";
        }

        // The from value travels as a query parameter so the GET login action can decide whether
        // to redirect to SSO.
        return Redirect("/login".WithReturnUrl(returnUrl).SetQueryParam("from", from));
    }

    [Authorize]
    [OpenApiOperation("检查是否需要修改密码", "检查是否需要修改密码")]
    [HttpGet("has-password-changed")]
    public async Task<bool> IsUserChangedPassword([FromServices] IDbContext db)
    {
        // A principal with a mock_privilege claim always counts as having changed its password.
        if (HttpContext.User.HasClaim(c => c.Type == "mock_privilege"))
        {
            return true;
        }

        var userId = _currentUserService.UserId;
        // True when a UserAccount row for this user has a non-null ModifiedOn.
        return await db.GetConnection().Where<UserAccount>(ua => ua.UserId == userId && ua.ModifiedOn != null).ExistsAsync();
    }

    [HttpGet("claims")]
    [OpenApiOperation("获取用户凭据信息", "获取用户凭据信息")]
    public IActionResult GetClaims()
    {
        // Each claim becomes one "type: value" string.
        return Ok(User.Claims.Select(c => c.Type + ": " + c.Value));
    }

    [HttpGet("bindings")]
    [OpenApiOperation("获取用户第三方登录绑定关系", "获取用户第三方登录绑定关系")]
    public async Task<IActionResult> GetAuthBindings()
    {
        var result = await Mediator.Send(new GetThridPartyUsersQuery(CurrentUserId));
        // Only the user id and source are exposed from each binding.
        return Ok(result.Select(bi => new { bi.UserId, bi.FromSource }));
    }

    [HttpPost("unbind")]
    [OpenApiOperation("解除第三方登录绑定关系", "解除第三方登录绑定关系")]
    public async Task<IActionResult> UnBind([FromBody] RemoveThridPartyUserCommand cmd)
    {
        // 非管理员只允许操作自己
        if (!IsAdmin && CurrentUserId != cmd.UserId)
        {
            // The request is not rejected; its target is replaced with the caller's own id.
            cmd.UserId = CurrentUserId;
        }

        await Mediator.Send(cmd);
        return Ok();
    }
}
