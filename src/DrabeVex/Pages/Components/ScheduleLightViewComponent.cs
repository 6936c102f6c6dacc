/*
 * Renders a schedule status light by reading show_status from the project_schedule row whose
 * audit_id matches and passing that ProjectShowStatus to the view.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Dapper;
using DrabeVex.Database;

namespace DrabeVex.Pages.Components
{
    public class ScheduleLightViewComponent : BaseViewComponent
    {
        private readonly IDbContext _db;

        public ScheduleLightViewComponent(IDbContext db)
        {
            _db = db;
        }

        public async Task<IViewComponentResult> InvokeAsync(string auditId)
        {
            // A null or blank audit id skips the query and shows Normal.
            if (auditId.IsNotNullAndWhiteSpace())
            {
                // A scalar query uses only the first column of the first row, so if several
                // schedules share an audit id, the database's row order decides the result.
                var status = await _db
                 .GetConnection()
                 .ExecuteScalarAsync<ProjectShowStatus>(@"SELECT ps.show_status FROM project_schedule ps WHERE ps.audit_id =@auditId",
                    new { auditId });
                return View(status);

            }
            return View(ProjectShowStatus.Normal);
        }
    }
}
