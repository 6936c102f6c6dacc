/*
 * Gates the system setup micro app behind HTTP Basic authentication until setup is complete. OnGet
 * reads the setup steps and applies any development entry from the headers. While setup is
 * incomplete, it prints the setup account and key to the console once per process and checks the
 * Authorization header. A failed check answers 401 with a Basic challenge; a match signs the
 * caller in with a cookie carrying a fixed name identifier.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using MediatR;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    [AllowAnonymous]
    public class SetupModel : BasePageModel
    {
        public string ErrorMessage { get; set; } = "系统初始化设置进行中, 请稍后再进行访问";
        public string AppEntry = $"/micro-apps/system-setup/?_={DateTime.Now:yyyyMMddHHmmssfff}";
        public string AppName = "system-setup";

        public bool AuthFailed { get; set; }

        private ISender _sender;
        private IConfiguration _config;
        private ILogger<SetupModel> _logger;

        /// <summary>
        /// Each service is resolved from the request services on first access and kept in its field
        /// for later reads on the same model instance.
        /// </summary>
        protected ILogger<SetupModel> Logger => _logger ?? (_logger = HttpContext.RequestServices.GetService<ILogger<SetupModel>>());
        protected ISender Sender => _sender ?? (_sender = HttpContext.RequestServices.GetService<ISender>());
        protected IConfiguration Configuration => _config ?? (_config = HttpContext.RequestServices.GetService<IConfiguration>());

        public SystemStepsModel SystemStep { get; set; }
        public bool IsAdminConfiged { get; set; }

        /// <summary>
        /// Static, so the setup credentials are printed at most once per process rather than on
        /// every request.
        /// </summary>
        private static bool HasLoggedPassword = false;

        public async Task OnGet()
        {
            var data = await this.Sender.Send(new GetSetupStepsQuery());

            var steps = data.GetSystemSteps();

            SystemStep = new SystemStepsModel(steps.CurrentStep, steps.IsDone);
            var devEntry = LeanApp.GetDevLeanAppEntry(this.Request.Headers, this.AppName);
            if (devEntry.IsNotNullAndWhiteSpace())
            {
                this.AppEntry = devEntry;
            }

            // True only when the admin has been configured and no user is currently signed in.
            this.IsAdminConfiged = SystemSetup.IsAdminConfiged && CurrentUserId.IsNullOrWhiteSpace();

            // Once setup is complete, none of the checks below run, so the page renders without a
            // challenge.
            if (!SystemSetup.IsSytemSetupCompleted)
            {
                if (!HasLoggedPassword)
                {
                    Console.WriteLine("<<<系统设置>>>");
                    Console.WriteLine("账号：{0}\n密钥：{1}", LeanApp.SystemSetupPass.Account, LeanApp.SystemSetupPass.Password);
                    Console.WriteLine("<<<系统设置>>>");
                    HasLoggedPassword = true;
                }

                if (!AuthCheck())
                {
                    // Sending the Basic challenge with the 401 makes browsers ask for the account
                    // and key. AuthFailed records the outcome for the view.
                    this.PageContext.HttpContext.Response.Headers["www-authenticate"] = "Basic";
                    this.PageContext.HttpContext.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                    this.AuthFailed = true;
                    return;
                }
                else
                {
                    this.ErrorMessage = string.Empty;
                    // The identity holds a single fixed name identifier claim instead of one tied
                    // to the caller, and it is issued under the cookie scheme.
                    var claims = new List<Claim>
                    {
                        new Claim(ClaimTypes.NameIdentifier, "drabevex"),
                    };

                    var claimsIdentity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);

                    await this.HttpContext.SignInAsync(
                        CookieAuthenticationDefaults.AuthenticationScheme,
                        new ClaimsPrincipal(claimsIdentity),
                        new AuthenticationProperties());
                }
            }


        }

        /// <summary>
        /// Returns true only when the Basic credentials decode to the account, a colon and the
        /// password exactly. Every false path sets ErrorMessage first.
        /// </summary>
        private bool AuthCheck()
        {
            var token = this.Request.Headers["Authorization"].FirstOrDefault();
            if (token.IsNullOrEmpty())
            {
                this.ErrorMessage = "请使用应用账号和密钥登录";
                return false;
            }
            else
            {
                // Removes the "Basic " prefix and Base64-decodes the rest as UTF-8. For example,
                // account a and key b arrive as "Basic YTpi" and decode to "a:b". Text that is not
                // valid Base64 makes Convert.FromBase64String throw a FormatException.
                var content = Encoding.UTF8.GetString(Convert.FromBase64String(token.Replace("Basic ", "")));
                if (content.IsNullOrWhiteSpace())
                {
                    this.ErrorMessage = "请使用应用账号和密钥登录";
                    return false;
                }

                // Compares the whole decoded text with an ordinal string comparison, so a key that
                // itself contains a colon still matches when the joined text is identical.
                if (content != LeanApp.SystemSetupPass.Account + ":" + LeanApp.SystemSetupPass.Password)
                {
                    this.ErrorMessage = "账号密码不正确";
                    return false;
                }

                return true;
            }
        }
    }
}
