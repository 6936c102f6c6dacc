/*
 * Sets ViewBag.IsNew for a project's new tag when its DownTime lies within the last 48 hours of
 * the injected clock.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Pages.Shared.Components.ProjectFollowLink
{
    public class ProjectNewTagViewComponent : BaseViewComponent
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;

        public ProjectNewTagViewComponent(IDbContext db, IDateTime time)
        {
            _time = time;
            _db = db;
        }

        public IViewComponentResult Invoke(DrabeVex.Domain.IProject project)
        {
            ViewBag.IsNew = false;
            if (project.DownTime.HasValue)
            {
                // The cutoff is now minus 48h. If now is day 3 10:00, a DownTime of day 1 11:00 is
                // new and day 1 09:00 is not. A future DownTime also counts as new.
                if (_time.Now.AddHours(-48) < project.DownTime.Value)
                {
                    ViewBag.IsNew = true;
                }
            }
            return View();
        }
    }
}
