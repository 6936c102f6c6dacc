/*
 * Renders a project status light by reading the project's show_status for the given puid with a
 * Dapper scalar query and passing that ProjectShowStatus to the view.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Dapper;
using DrabeVex.Database;

namespace DrabeVex.Pages.Components
{
    public class ProjectLightViewComponent : BaseViewComponent
    {
        private readonly IDbContext _db;

        public ProjectLightViewComponent(IDbContext db)
        {
            _db = db;
        }

        public async Task<IViewComponentResult> InvokeAsync(string puid)
        {
            // A null or blank puid skips the query and falls back to Normal.
            if (puid.IsNotNullAndWhiteSpace())
            {
                // The puid goes in a parameter object, so Dapper binds it as @puid instead of
                // splicing it into the SQL.
                var status = await _db
                 .GetConnection()
                 .ExecuteScalarAsync<ProjectShowStatus>("select show_status from project where puid=@puid",
                    new { puid });
                return View(status);

            }
            return View(ProjectShowStatus.Normal);
        }
    }
}
