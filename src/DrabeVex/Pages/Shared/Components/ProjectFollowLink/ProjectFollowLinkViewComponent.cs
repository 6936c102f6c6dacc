/*
 * Renders a follow/unfollow link for a project and sets ViewBag.IsFollow to whether a
 * ProjectFollow row exists for this project and the current user.
 */
using System.Threading.Tasks;
using DrabeVex.Database;
using Microsoft.AspNetCore.Mvc;
using Dapper.Smoothie;

using DrabeVex;
using DrabeVex.Data;
namespace DrabeVex.Pages.Shared.Components.ProjectFollowLink
{
    public class ProjectFollowLinkViewComponent : BaseViewComponent
    {
        private readonly IDbContext _db;

        public ProjectFollowLinkViewComponent(IDbContext db)
        {
            _db = db;
        }

        public async Task<IViewComponentResult> InvokeAsync(long id)
        {
            // An existence check is enough, and duplicate follow rows still give true.
            ViewBag.IsFollow = await _db.GetConnection().Where<ProjectFollow>(w => w.ProjectId == id && w.UserId == CurrentUserId)
                 .ExistsAsync();
            ViewBag.Id = id;
            return View();
        }
    }
}
