/*
 * Serves the unauthenticated version and status endpoints, the signed-in landing redirect and the
 * error page, and is kept out of the generated API description.
 */
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers
{
    [OpenApiIgnore]
    public class HomeController : ApiController
    {
        [Route("/_version")]
        [AllowAnonymous]
        public string Version()
        {
            return LeanApp.Version;
        }

        //应用启动后的即时快照信息
        //app startup info at runing time
        [Route("/_info")]
        [AllowAnonymous]
        public async Task<IActionResult> AppStatusInfo([FromQuery] string d)
        {
            // Any non-blank value of d, whatever it contains, switches the response from the
            // startup snapshot to statistics fetched through the mediator.
            if (d.IsNotNullAndWhiteSpace())
            {
                var stat = await base.Mediator.Send(new GetSystemStatisticQuery());
                return Ok(stat);
            }
            var current = LeanApp.GetCurrent();
            return Ok(current);
        }

        [Route("/")]
        [Authorize]
        public async Task<IActionResult> Index([FromServices] ICurrentUserService userService, [FromServices] IDbContext db)
        {
            var userId = userService.UserId;
            // Takes the first account row for the current user from the Default connection; ac is
            // null when none exists.
            var ac = await db.GetConnection("Default").DbSet<UserAccount>().Where(ac => ac.UserId == userId).FirstOrDefaultAsync();
            // The property pattern is false for a null account, so a user without an account row
            // falls through to the normal redirect.
            if (ac is { ShouldChangePassword: true })
            {
                return Redirect("/pages/audit/home");
            }

            return Redirect(this.Request.IsMobile() ? "/mobile" : "/works/workflow-unapproved");
        }

        [Route("/error")]
        [AllowAnonymous]
        public IActionResult Error()
        {
            // Passes the status code already set on the response to the Error view.
            ViewBag.Code = Response.StatusCode;
            return View("Error");
        }


    }
}
