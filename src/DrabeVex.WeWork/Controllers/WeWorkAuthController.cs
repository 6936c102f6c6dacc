using System.Threading.Tasks;
using DrabeVex.WeWork.Services;
using DrabeVex.WeWork.Models;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using DrabeVex.Application.Commands;
using NorvoRix.Actors;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using System.Linq;
using NSwag.Annotations;
using System;

namespace DrabeVex.Controllers;

[Route("/api/wework")]
[OpenApiIgnore]
[OpenApiTag("登录模块")]
public class WeWorkAuthController : ApiController
{
    private readonly ILogger<WeWorkAuthController> _logger;
    private readonly IWeWorkService _client;
    private readonly INorvoRixActorService _actor;

    /// <summary>
    /// This description string is the FromSource key for every third-party user command and query
    /// here, so binding, lookup and unbind all use the same source.
    /// </summary>
    private readonly string WEWORK = ThridPartyUserType.WeWork.GetDescription();

    public WeWorkAuthController(ILogger<WeWorkAuthController> logger,
        INorvoRixActorService actor,
        IWeWorkService client)
    {
        _logger = logger;
        _actor = actor;
        _client = client;
    }

    /// <summary>
    /// The plug-in is on only when WeWork:CorpId is set; otherwise its endpoints answer 404.
    /// </summary>
    public override void OnActionExecuting(ActionExecutingContext context)
    {
        // OnActionExecuting runs before each action of this controller, and setting context.Result
        // stops the action itself from running.
        if (!HttpContext.RequestServices.GetRequiredService<IConfiguration>().IsWeWorkEnabled())
        {
            context.Result = NotFound();
        }
    }

    [HttpGet("login")]
    [AllowAnonymous]
    public IActionResult Login(string returnUrl)
    {
        // The random state is kept in an HttpOnly cookie so that LoginCallback can require the
        // state WeWork echoes back to match it.
        var state = Guid.NewGuid().ToString("N");
        this.Response.Cookies.Append("wework_login_state", state, new CookieOptions { HttpOnly = true });
        // A user agent containing "wxwork" in any letter case gets the in-app authorization URL;
        // any other browser gets the QR-code page.
        var isMobile = this.Request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("wxwork"));
        if (isMobile)
        {
            return this.Redirect(_client.GetAuthUrl((LeanApp.WebHost + "/api/wework/login-callback").WithReturnUrl(returnUrl), state));
        }
        return this.Redirect(_client.GetQrCodeAuthUrl((LeanApp.WebHost + "/api/wework/login-callback").WithReturnUrl(returnUrl), state));
    }

    [HttpGet("bind")]
    [Authorize]
    public IActionResult Bind(string returnUrl)
    {
        var isMobile = this.Request.Headers.UserAgent.Any(ua => ua.ToLower().Contains("wxwork"));
        if (isMobile)
        {
            // Here the state carries the current user id, which BindCallback later compares with
            // the signed-in user.
            return this.Redirect(_client.GetAuthUrl((LeanApp.WebHost + "/api/wework/bind-callback").WithReturnUrl(returnUrl), this.CurrentUserId));
        }
        return this.Redirect(_client.GetQrCodeAuthUrl((LeanApp.WebHost + "/api/wework/bind-callback").WithReturnUrl(returnUrl), this.CurrentUserId));
    }

    [HttpPost("unbind")]
    [Authorize]
    public Task UnBind() => this.Mediator.Send(new RemoveThridPartyUserCommand { UserId = CurrentUserId, FromSource = WEWORK });

    [HttpGet("bind-callback")]
    [AllowAnonymous]
    public async Task<IActionResult> BindCallback(string code, string state, string returnUrl = "/")
    {
        if (code.IsNullOrWhiteSpace() || state.IsNullOrWhiteSpace())
        {
            return this.Redirect("/");
        }
        //只允许绑定到当前登录用户
        if (!string.Equals(state, this.CurrentUserId, StringComparison.Ordinal))
        {
            return this.Redirect("/");
        }
        if (!this.Url.IsLocalUrl(returnUrl) && !(returnUrl ?? string.Empty).StartsWith(LeanApp.WebHost + "/", StringComparison.OrdinalIgnoreCase))
        {
            returnUrl = "/";
        }
        try
        {
            var user = await _client.GetUserDetailsAsync(code);
            if (user != null)
            {
                var thridUser = await this.Mediator.Send(new GetThridPartyUserQuery
                {
                    Id = user.UserId,
                    FromSource = WEWORK
                });
                // If this WeWork id is already bound to any local user, no new binding is made and
                // the profile is not refreshed.
                if (thridUser != null)
                {
                    return this.Redirect(returnUrl);
                }
                //绑定到当前用户
                await BindUserAsync(user, state);
                //获取用户信息
                var entity = await GetUserAsync(state);
                //刷新用户
                SyncUser(user, entity);

                return this.Redirect(returnUrl);
            }
            return this.Redirect("/");
        }
        catch (Exception ex)
        {
            _logger.LogWarning("授权登录失败: {@ex}", ex);
        }

        // This text is reached only after an exception has been logged.
        return this.Content("授权登录失败");
    }

    private Task<IUserInfo> GetUserAsync(string userId)
    {
        return this.Mediator.Send(new GetUserInfoQuery { UserId = userId });
    }

    private async Task BindUserAsync(WeWorkUserModel user, string userId)
    {
        await this.Mediator.Send(new SyncThridPartyUserCommand
        {
            User = new ThridPartyUser
            {
                Id = user.UserId,
                Name = user.Name,
                Email = user.Email,
                Data = user.ToJson(),
                UserId = userId,
                FromSource = ThridPartyUserType.WeWork.GetDescription()
            }
        });
    }

    private void SyncUser(WeWorkUserModel user, IUserInfo entity)
    {
        // The profile refresh is sent only when WeWork returns an avatar. For mobile, email and
        // avatar, a WeWork value is used when present and the stored value otherwise; gender,
        // manager, org and position come from the local record.
        if (user.Avatar.IsNotNullAndWhiteSpace())
        {
            //同步信息
            var sync = new SyncUserCommand
            {
                UserId = entity.UserId,
                Name = user.Name,
                Gender = entity.Gender,
                Mobile = user.Mobile.WithDefault(entity?.Mobile),
                Email = user.Email.WithDefault(entity?.Email),
                ManagerUserId = entity.ManagerUserId,
                OrgNumber = entity.OrgNumber,
                Avatar = user.Avatar.WithDefault(entity?.Avatar),
                Position = entity.Position.WithDefault(entity?.Position),
                UserStatus = UserStatus.Normal
            };
            // The command is handed to the actor service without being awaited, so the redirect
            // does not wait for the refresh.
            _actor.Send(sync);
        }
    }

    [HttpGet("login-callback")]
    [AllowAnonymous]
    public async Task<IActionResult> LoginCallback(string code, string returnUrl = "/")
    {
        var state = this.Request.Query["state"].ToString();
        var expectedState = this.Request.Cookies["wework_login_state"];
        // The cookie is deleted before the comparison, so each state can be used for one callback
        // only, whether or not it matches.
        this.Response.Cookies.Delete("wework_login_state");
        if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(expectedState) || !string.Equals(state, expectedState, StringComparison.Ordinal))
        {
            return this.Redirect("/");
        }
        try
        {
            var user = await _client.GetUserDetailsAsync(code);
            if (user != null)
            {
                var bindResult = await this.Mediator.Send(new AutoBindThridPartyUserCommand
                {
                    Id = user.UserId,
                    FromSource = WEWORK,
                    Email = user.Email,
                    Mobile = user.Mobile
                });
                // An empty UserId means no local account was found for this WeWork id, email or
                // mobile, so the user must sign in with a password and bind first.
                if (bindResult.UserId.IsNullOrWhiteSpace())
                {
                    return View("ThridPartyLoginError", "请先使用账号密码登录，完成企业微信账号绑定后再试");
                }
                // A match found without an existing binding is recorded now, so later logins find
                // it directly.
                if (!bindResult.HasBind)
                {
                    await BindUserAsync(user, bindResult.UserId);
                }
                //获取用户信息
                var entity = await GetUserAsync(bindResult.UserId);
                // The disabled check comes before sign-in, so a disabled account never gets a
                // session.
                if (entity == null || entity.IsDisabled)
                {
                    return View("ThridPartyLoginError", $"用户 {user.Name} 已禁用, 请联系管理员");
                }
                //刷新用户
                SyncUser(user, entity);
                //登录系统
                await this.Request.SignInAsync(bindResult.UserId, user.Name, "企业微信登录");


                if (!this.Url.IsLocalUrl(returnUrl) && !(returnUrl ?? string.Empty).StartsWith(LeanApp.WebHost + "/", StringComparison.OrdinalIgnoreCase))
                {
                    returnUrl = "/";
                }
                return this.Redirect(returnUrl);
            }
            // WeWork returned no user for this code, so the browser goes to the login page instead
            // of being signed in.
            return this.Redirect("/login?from=logout");
        }
        catch (Exception ex)
        {
            _logger.LogWarning("授权登录失败: {@ex}", ex);
        }
        // This view is reached only after an exception has been logged.
        return View("ThridPartyLoginError", "登录失败, 请稍后再试");
    }

    [HttpGet("sync-orgs")]
    [Authorize(Roles = "admin")]
    public async Task<IActionResult> SyncOrgs()
    {
        var orgs = await _client.GetOrgInfosAsync();
        if (orgs.Any())
        {
            foreach (var org in orgs)
            {
                // One SyncOrganizationCommand is queued per department, each marked Normal, and Ok
                // is returned without waiting for any of them.
                _actor.Send(new SyncOrganizationCommand
                {
                    OrgNumber = org.OrgNumber,
                    OrgName = org.OrgName,
                    ParentOrgNumber = org.ParentOrgNumber,
                    OrgStatus = OrgStatus.Normal
                });
            }
        }
        return this.Ok();
    }

    [HttpGet("sync-users")]
    [Authorize(Roles = "admin")]
    public IActionResult SyncUsers()
    {
        // The whole member sync runs in the actor service, so this returns Ok right away.
        _actor.Send(new SyncWeWorkUsersCommand());

        return this.Ok();
    }

    [HttpPost("todos/cancel")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("消待办", "消除待阅或者待办")]
    public IActionResult EliminateTodo(RemoveWeWorkTodoCommand cmd)
    {
        // The command from the request body is forwarded as is, and Ok means only that it was
        // queued.
        _actor.Send(cmd);
        return this.Ok();
    }

    [HttpPost("todos/send")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("发待办", "触发待办推送")]
    public IActionResult TriggerTodoChange(SendWeWorkTodoCommand cmd)
    {
        _actor.Send(cmd);
        return this.Ok();
    }
}
