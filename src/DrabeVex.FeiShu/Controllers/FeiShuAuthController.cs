/*
 * Connects local accounts to FeiShu identities through the OAuth-style redirect flow, and gives
 * admins endpoints that queue FeiShu sync and to-do work. Binding starts from a signed-in user,
 * whose id travels encrypted in the state and must match the session when the callback returns.
 * Login stores a random state in a cookie, checks it on the callback and resolves a local user. It
 * tries the mediator's auto-bind first, then the FeiShu employee number. Avatar updates and all
 * admin jobs go to the actor service without being awaited. OnActionExecuting gates every endpoint
 * on configuration.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.FeiShu.Models;
using DrabeVex.FeiShu.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace DrabeVex.Controllers;
[Route("/api/feishu")]
[OpenApiIgnore]
[OpenApiTag("登录模块")]
public class FeiShuAuthController : ApiController
{
    private readonly ILogger<FeiShuAuthController> _logger;
    private readonly IFeiShuService _client;
    private readonly IDbContext _db;
    private readonly INorvoRixActorService _actor;
    /// <summary>
    /// Source label that keys third-party user records for FeiShu; BindUserAsync and the
    /// employee-number fallback compute the same value inline.
    /// </summary>
    private readonly string FEISHU = ThridPartyUserType.FeiShu.GetDescription();

    public FeiShuAuthController(ILogger<FeiShuAuthController> logger, IDbContext db, INorvoRixActorService actor, IFeiShuService client)
    {
        _logger = logger;
        _db = db;
        _actor = actor;
        _client = client;
    }

    /// <summary>
    /// The plug-in is on only when FeiShu:AppId is set; otherwise its endpoints answer 404.
    /// </summary>
    public override void OnActionExecuting(ActionExecutingContext context)
    {
        // Setting context.Result short-circuits the pipeline, so the action method never runs when
        // the plug-in is off.
        if (!HttpContext.RequestServices.GetRequiredService<IConfiguration>().IsFeiShuEnabled())
        {
            context.Result = NotFound();
        }
    }

    [HttpGet("bind")]
    [Authorize]
    public IActionResult Bind()
    {
        // The state is the current user id encrypted by the bind-state protector, so BindCallback
        // can recover and check it without keeping anything on the server.
        return Redirect(_client.GetAuthUrl($"{LeanApp.WebHost}/api/feishu/bind-callback", CreateBindStateProtector().Protect(CurrentUserId)));
    }

    private IDataProtector CreateBindStateProtector()
    {
        // The purpose string scopes the payloads: Unprotect in BindCallback only accepts state
        // produced by a protector with this same purpose.
        return HttpContext.RequestServices.GetRequiredService<IDataProtectionProvider>().CreateProtector("DrabeVex.FeiShu.BindState");
    }

    [HttpPost("unbind")]
    [Authorize]
    public Task UnBind() => Mediator.Send(new RemoveThridPartyUserCommand { UserId = CurrentUserId, FromSource = FEISHU });

    private async Task<IUserInfo> GetUserInfoAsync(string userId)
    {
        return await _db.GetConnection().GetAsync<UserInfo>(userId);
    }

    [HttpGet("bind-callback")]
    [AllowAnonymous]
    public async Task<IActionResult> BindCallback(string code, string state, string returnUrl = "/")
    {
        // A missing code or state cannot be verified, so the user is sent back to the login page
        // instead.
        if (code.IsNullOrWhiteSpace() || state.IsNullOrWhiteSpace())
        {
            return Redirect("/login?from=logout");
        }

        try
        {
            // Unprotect throws on tampered or foreign state; that lands in the catch below and
            // ends in the bind-failure view.
            var userId = CreateBindStateProtector().Unprotect(state);
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            // A state minted for one user cannot attach a FeiShu account to a different signed-in
            // session.
            if (userId != CurrentUserId)
            {
                return View("ThridPartyLoginError", "飞书账号绑定失败");
            }
            var user = await _client.GetUserInfoAsync(code);
            // When FeiShu returns no user id, binding is skipped but the user is still redirected
            // to returnUrl.
            if (user?.UserId.IsNotNullAndWhiteSpace() == true && userId.IsNotNullAndWhiteSpace())
            {
                var exist = await Mediator.Send(new GetThridPartyUserQuery { Id = user.UserId, FromSource = FEISHU });
                // If this FeiShu identity is already bound to any local user, the redirect happens
                // without rebinding or syncing the avatar.
                if (exist != null)
                {
                    return Redirect(returnUrl);
                }

                await BindUserAsync(user, userId);
                var entity = await GetUserInfoAsync(userId);
                SyncUser(user, entity);
            }

            return Redirect(returnUrl);
        }
        catch (Exception ex)
        {
            _logger.LogWarning("授权登录失败: {@ex}", ex);
        }

        return View("ThridPartyLoginError", "飞书账号绑定失败");
    }

    [HttpGet("login")]
    [AllowAnonymous]
    public IActionResult Login(string returnUrl)
    {
        // The random state lives in an HttpOnly cookie; LoginCallback compares the returned query
        // state against it.
        var state = Guid.NewGuid().ToString("N");
        Response.Cookies.Append("feishu_login_state", state, new CookieOptions { HttpOnly = true, Secure = Request.IsHttps, SameSite = SameSiteMode.Lax });
        return Redirect(_client.GetAuthUrl($"{LeanApp.WebHost}/api/feishu/login-callback".WithReturnUrl(returnUrl), state));
    }

    /// <summary>
    /// Records the mapping from the FeiShu user id to the local userId, keeping the whole FeiShu
    /// model as JSON in Data.
    /// </summary>
    private async Task BindUserAsync(FeiShuUserModel user, string userId)
    {
        await Mediator.Send(new SyncThridPartyUserCommand
        {
            User = new ThridPartyUser
            {
                Id = user.UserId,
                Name = user.Name,
                Email = user.Email,
                Data = user.ToJson(),
                UserId = userId,
                FromSource = ThridPartyUserType.FeiShu.GetDescription()
            }
        });
    }

    private void SyncUser(FeiShuUserModel user, IUserInfo entity)
    {
        // The avatar is updated only when FeiShu supplies a non-blank URL that differs from the
        // stored one; the command is handed to the actor and not awaited.
        if (user.AvatarUrl.IsNotNullAndWhiteSpace() && user.AvatarUrl != entity.Avatar)
        {
            _actor.Send(new UpdateUserAvatarCommand { UserId = entity.UserId, Avatar = user.AvatarUrl.WithDefault(entity?.Avatar), CurrentUserId = entity.UserId });
        }
    }

    [HttpGet("login-callback")]
    [AllowAnonymous]
    public async Task<IActionResult> LoginCallback(string code, string returnUrl = "/")
    {
        if (code.IsNullOrWhiteSpace())
        {
            return Redirect("/login?from=logout");
        }

        // The cookie is deleted before the comparison, so each login state can be used once
        // whether or not it matches.
        var state = Request.Query["state"].ToString();
        var expectedState = Request.Cookies["feishu_login_state"];
        Response.Cookies.Delete("feishu_login_state");
        if (state.IsNullOrWhiteSpace() || state != expectedState)
        {
            return Redirect("/login?from=logout");
        }

        // A non-local returnUrl is replaced with "/" so the final redirect stays on this site.
        if (!Url.IsLocalUrl(returnUrl))
        {
            returnUrl = "/";
        }

        try
        {
            var user = await _client.GetUserInfoAsync(code);
            if (user == null || user.UserId.IsNullOrWhiteSpace())
            {
                return Redirect("/login?from=logout");
            }

            // The result's UserId is blank when no local user matched; HasBind tells whether a
            // binding already exists for a matched user.
            var result = await Mediator.Send(new AutoBindThridPartyUserCommand { Id = user.UserId, FromSource = FEISHU, Email = user.Email, Mobile = user.Mobile.FormatPhoneNumber(11) });
            if (result.UserId.IsNullOrWhiteSpace())
            {
                var external = false;
                // Fallback lookup: the FeiShu profile's EmployeeNo is used as a local user id, and
                // a hit is bound and turned into a result with HasBind true.
                var userInfo = await _client.GetUserInfoByUserIdAsync(user.UserId);
                IUserInfo entity;
                if (userInfo?.EmployeeNo.IsNotNullAndWhiteSpace() == true)
                {
                    entity = await GetUserInfoAsync(userInfo.EmployeeNo);
                    if (entity != null)
                    {
                        external = true;
                        await Mediator.Send(new SyncThridPartyUserCommand
                        {
                            User = new ThridPartyUser
                            {
                                Id = userInfo.UserId,
                                UserId = entity.UserId,
                                Name = entity.Name,
                                FromSource = ThridPartyUserType.FeiShu.GetDescription(),
                                Email = userInfo.Email,
                                Data = userInfo.ToJson()
                            }
                        });
                        result = new UserBindResult(entity.UserId, true);
                    }
                }

                // No local user was found by either route, so sign-in is refused with a message
                // asking for password login and binding first.
                if (!external)
                {
                    return View("ThridPartyLoginError", "请先使用账号密码登录，完成飞书账号绑定后再试");
                }
            }
            else if (!result.HasBind)
            {
                // A local user matched but had no FeiShu binding yet, so one is created before
                // signing in.
                await BindUserAsync(user, result.UserId);
            }

            var entity1 = await GetUserInfoAsync(result.UserId);
            // A missing or disabled local user blocks sign-in even when the binding exists.
            if (entity1 == null || entity1.IsDisabled)
            {
                return View("ThridPartyLoginError", $"用户 {user.Name} 已禁用, 请联系管理员");
            }

            SyncUser(user, entity1);
            // The session is issued under the local user id with the FeiShu display name.
            await Request.SignInAsync(result.UserId, user.Name, "飞书登录");
            return Redirect(returnUrl);
        }
        catch (Exception ex)
        {
            _logger.LogWarning("授权登录失败: {@ex}", ex);
        }

        return View("ThridPartyLoginError", "登录失败, 请稍后再试");
    }

    [HttpPost("todos/cancel")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("消待办", "消除待阅或者待办")]
    public IActionResult EliminateTodo(RemoveFeiShuTodoCommand cmd)
    {
        // The posted command is forwarded to the actor and 200 is returned at once, so the caller
        // never learns the outcome.
        _actor.Send(cmd);

        return Ok();
    }

    [HttpPost("todos/send")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("发待办", "触发待办推送")]
    public IActionResult TriggerTodoChange(SendFeiShuTodoCommand cmd)
    {
        _actor.Send(cmd);
        return Ok();
    }

    [HttpGet("sync-orgs")]
    [Authorize(Roles = "admin")]
    public async Task<IActionResult> SyncOrgs()
    {
        // Each returned organization becomes its own SyncOrganizationCommand marked Normal; an
        // empty result queues nothing and still returns 200.
        var orgs = await _client.GetOrgInfosAsync("0", true);
        if (orgs.Any())
        {
            foreach (var org in orgs)
            {
                _actor.Send(new SyncOrganizationCommand
                {
                    OrgNumber = org.OrgNumber,
                    OrgName = org.OrgName,
                    ParentOrgNumber = org.ParentOrgNumber,
                    OrgStatus = OrgStatus.Normal
                });
            }
        }

        return Ok();
    }

    [HttpGet("sync-users")]
    [Authorize(Roles = "admin")]
    public IActionResult SyncUsers()
    {
        // Only queues the user sync; the response does not wait for it to finish.
        _actor.Send(new SyncFeiShuUsersCommand());
        return Ok();
    }

    [HttpGet("bind-users/{userId}")]
    [Authorize(Roles = "admin")]
    public IActionResult BindUserAsync([FromRoute] string userId)
    {
        // Reuses the batch bind command by wrapping the single route id in a one-element array.
        _actor.Send(new BindFeiShuUsersCommand(new[] { userId }));
        return Ok();
    }

    [HttpGet("bind-all-users")]
    [Authorize(Roles = "admin")]
    public IActionResult BindAllUserAsync()
    {
        _actor.Send(new BindAllFeiShuUsersCommand());
        return Ok();
    }
}
