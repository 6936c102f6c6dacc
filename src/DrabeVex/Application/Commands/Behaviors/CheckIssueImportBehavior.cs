/*
 * Handles non-change imports by matching them with the projects recorded in an audit; change
 * requests go straight to next. The audit row is queried only when an audit id is given. The
 * import is compared, through ProjectsImportResult.CheckMultiMatchProjects, only against audit
 * projects that have both a liable person id and a title.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Commands.Behaviors;

///<summary>后置检查导入项目与审核数据中已有项目的匹配情况</summary>
[ServiceOrder(2)]
public class CheckIssueImportBehavior(IDbContext db) : IPipelineBehavior<CheckImportCommand, ProjectsImportResult>
{
    private readonly IDbContext _db = db;

    public async Task<ProjectsImportResult> Handle(CheckImportCommand request, RequestHandlerDelegate<ProjectsImportResult> next, CancellationToken cancellationToken)
    {
        if (!request.IsChange)
        {
            var auditModel = request.AuditId.IsNotNullAndWhiteSpace() ? await _db.GetConnection().QueryFirstOrDefaultAsync<ImportAuditModel>(
                "select id, data from audit_info where id = @AuditId",
                new { request.AuditId }) : null;
            // Returns without calling next, so this check ends the pipeline for non-change
            // requests.
            return CheckIssue(request, auditModel);
        }
        else
        {
            return await next();
        }
    }

    public ProjectsImportResult CheckIssue(CheckImportCommand request, ImportAuditModel auditModel)
    {
        ProjectsImportResult result = new();

        var importProjects = request.Projects;
        if (importProjects == null || !importProjects.Any())
        {
            return result;
        }

        var existProjects = auditModel?.Data?.Projects.Where(p => (p.PersonLiableId?.IsNotNullAndWhiteSpace() ?? false) && (p.Title?.IsNotNullAndWhiteSpace() ?? false)).ToList();
        // Covers both a missing audit, where the list is null and the lifted comparison is false,
        // and an audit with no qualifying projects; either case gives an empty result.
        if (!(existProjects?.Count > 0))
        {
            return result;
        }

        return ProjectsImportResult.CheckMultiMatchProjects(existProjects, importProjects);
    }
}
