/*
 * Hosts the system management micro app for system admins and for users granted the system
 * management permission. OnGetAsync lets admins straight through. Other users are checked with
 * CheckUserPermissionQuery and redirected to the root when denied. It then applies any development
 * entry from the headers. Props passes the SSO flag and the remaining license days to the app as
 * JSON.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Security;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace DrabeVex.Pages
{
    public class SystemManagementModel : BasePageModel
    {
        public string AppEntry = $"/micro-apps/system-management/?_={DateTime.Now:yyyyMMddHHmmssfff}";
        public string AppName = "system-management";

        public string Props
        {
            get
            {
                // X-License-Period
                var remain = LeanApp.GetLicenseRemaining(HttpContext.Items, "X-License-Period");
                // licenseRemainDays becomes null when no remaining period is found, because
                // remain?.Days then yields null.
                return new
                {
                    isSsoEnabled = IsSSOEnabled,
                    licenseRemainDays = remain?.Days
                }.ToJson();
            }
        }

        public async Task<IActionResult> OnGetAsync()
        {
            // Admins skip the permission query entirely; only other users cost a round trip.
            if (!IsSystemAdmin)
            {
                var hasPower = await Mediator.Send(new CheckUserPermissionQuery(CurrentUserId, PermissionKind.SystemManagement, 2));
                if (!hasPower) return Redirect("/");
            }

            // Runs only after the permission check passes, so denied users are redirected before
            // any entry is chosen.
            var devEntry = LeanApp.GetDevLeanAppEntry(this.Request.Headers, this.AppName);
            if (devEntry.IsNotNullAndWhiteSpace())
            {
                this.AppEntry = devEntry;
            }

            return Page();
        }

    }
}
