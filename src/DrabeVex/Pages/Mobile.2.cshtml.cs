/*
 * Hosts the mobile micro app. OnGet works out from the request and configuration whether the app
 * banner is hidden. It then swaps in a development entry URL when the request headers supply one.
 * Props hands the banner flag to the app as JSON.
 */
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace DrabeVex.Pages
{
    public class MobileModel : BasePageModel
    {
        /// <summary>
        /// The timestamp, taken when the model is created, gives the entry URL a query value that
        /// differs to the millisecond.
        /// </summary>
        public string AppEntry = $"/micro-apps/mobile/?_={DateTime.Now:yyyyMMddHHmmssfff}";
        public string AppName = "mobile";

        public bool HideAppBanner { get; set; }

        public string Props => new
        {
            hideAppBanner = HideAppBanner,
        }.ToJson();

        public IActionResult OnGet()
        {
            // Runs before Props is read, because Props serializes HideAppBanner as it stands at
            // that moment.
            HideAppBanner = Request.ShouldHideLogout(Request.HttpContext.RequestServices.GetService<IConfiguration>());

            var devEntry = LeanApp.GetDevLeanAppEntry(Request.Headers, this.AppName);
            // A blank or missing development entry keeps the timestamped default.
            if (devEntry.IsNotNullAndWhiteSpace())
            {
                this.AppEntry = devEntry;
            }

            return Page();
        }
    }
}
