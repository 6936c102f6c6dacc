/*
 * Serves account endpoints under /api/users/account: admin and self-service password changes, a
 * check for whether a user must change their password, and creation of the first admin. The
 * password commands are stamped with the caller's id from the injected current-user service, then
 * sent through the mediator. Setup-admin checks a static setup flag, sends the setup command, and
 * then replaces the caller's cookie session with one for the new admin.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using NSwag.Annotations;
using System.Security.Claims;

namespace DrabeVex.Controllers
{
    [OpenApiTag("用户模块")]
    [Route("/api/users/account")]
    [Authorize]
    public class AccountController : ApiController
    {
        /// <summary>
        /// Supplies the signed-in caller's id, read per request by the password endpoints.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;

        public AccountController(ICurrentUserService currentUserService)
        {
            _currentUserService = currentUserService;
        }

        /// <summary>
        /// 管理员更改用户密码
        /// </summary>
        [HttpPut("admin-update-password")]
        [Authorize(Roles = "admin")]
        [OpenApiOperation("管理员更改用户密码", "管理员更改用户密码")]
        public async Task<CommandResult> AdminUpdateUserPassword([FromBody] AdminChangePasswordCommand cmd)
        {
            // Set after model binding, so this overwrites any value sent in the body and the
            // recorded acting admin is always the caller.
            cmd.CurrentProcessPersonId = _currentUserService.UserId;
            var result = await Mediator.Send(cmd);
            return result;
        }

        /// <summary>
        /// 普通用户更改自己密码
        /// </summary>
        [HttpPut("update-password")]
        [OpenApiOperation("普通用户更改自己密码", "普通用户更改自己密码")]
        public async Task<CommandResult> UpdateUserPassword([FromBody] ChangePasswordCommand cmd)
        {
            // The target user comes from the session rather than the body, so this endpoint can
            // only change the caller's own password.
            cmd.UserId = _currentUserService.UserId;
            var result = await Mediator.Send(cmd);
            return result;
        }

        /// <summary>
        /// 是否需要修改密码
        /// </summary>
        /// <returns></returns>
        [HttpGet("{userId}/should-change-pass")]
        [OpenApiOperation("是否需要修改密码", "是否需要更改密码")]
        public async Task<bool> IsShouldChangePassword([FromRoute] string userId, [FromServices] IDbContext db)
        {
            // The "drabevex" account is never asked to change its password and skips the database
            // lookup.
            if(userId == "drabevex")return false;

            var user = await db.GetConnection("Default").GetAsync<UserAccount>(userId);
            // The property pattern is false both when no row is found (null) and when the flag is
            // false.
            return user is { ShouldChangePassword: true };
        }

        /// <summary>
        /// 创建初始系统管理员
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        [HttpPost("setup-admin")]
        [Authorize(Roles = "admin")]
        [OpenApiOperation("创建初始系统管理员", "创建初始系统管理员")]
        public async Task CreateAdminAccount([FromBody] SetupAdminAccountCommand cmd)
        {
            // The flag is static, so once setup is marked complete every later call is refused
            // before any command is sent.
            if (SystemSetup.IsSytemSetupCompleted)
                throw new PreconditionException("系统设置已配置完成，请在管理后台配置");
            await Mediator.Send(cmd);
            // Signing out first drops the existing cookie, so the response carries only the new
            // admin's identity.
            await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            var claims = new List<Claim>
            {
                new(ClaimTypes.Name, cmd.UserName),
                new(ClaimTypes.NameIdentifier, cmd.UserId),
                new(ClaimTypes.Role, "admin")
            };
            var identity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);
            // Default properties set no persistence or expiry, so the cookie lifetime follows the
            // scheme's configured defaults.
            var authProperties = new AuthenticationProperties();
            await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme,new ClaimsPrincipal(identity),authProperties);
        }
    }
}
