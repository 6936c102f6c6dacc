/*
 * Validates an imported change set against its parent project and against the projects already
 * stored in an audit record. Handle loads the audit row with Dapper when the request has an audit
 * id and is a change. It then returns CheckChangeAsync's result instead of calling the next
 * handler. CheckChangeAsync rejects end dates later than the parent's final end date. It then
 * attaches top-level imports to the parent, renumbers levels through ResetProjectLevels, and
 * finishes with CheckDuplicateProjects. The imported models are changed in place, so callers see
 * the new ParentPuid and IdLevel values.
 */
using Dapper;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;

namespace DrabeVex.Application.Commands.Behaviors;

///<summary>后置检查变更导入：校验父项目是否存在及完成时间，为顶级导入项目设置父项目Puid和层级，并检查与审核数据中已有项目是否重复。</summary>
[ServiceOrder(1)]
public class CheckChangeImportBehavior(IDbContext db, ISender sender, ILogger<CheckChangeImportBehavior> logger) : IPipelineBehavior<CheckImportCommand, ProjectsImportResult>
{
    private readonly IDbContext _db = db;
    private readonly ISender _sender = sender;
    private readonly ILogger<CheckChangeImportBehavior> _logger = logger;

    public async Task<ProjectsImportResult> Handle(CheckImportCommand request, RequestHandlerDelegate<ProjectsImportResult> next, CancellationToken cancellationToken)
    {
        // Both conditions must hold; a change request without an audit id, and any non-change
        // request, go on to next unchanged.
        if (request.AuditId.IsNotNullAndWhiteSpace() && request.IsChange)
        {
            var auditModel = await _db.GetConnection().QueryFirstOrDefaultAsync<ImportAuditModel>(
                "select id, data from audit_info where id = @AuditId",
                new { request.AuditId });
            // The pipeline stops here because next is not called, so the rest of the pipeline
            // never sees these requests. A missing row leaves auditModel null, which
            // CheckChangeAsync tolerates.
            return await CheckChangeAsync(request, auditModel);
        }
        return await next();
    }

    public async Task<ProjectsImportResult> CheckChangeAsync(CheckImportCommand request, ImportAuditModel auditModel)
    {
        var result = new ProjectsImportResult();
        var importProjects = request.Projects;
        if (importProjects == null || !importProjects.Any())//检查：导入文档不能为空
            return result;

        // ToList fixes the top-level set before the loop below gives these items a ParentPuid,
        // after which the same filter would no longer match them.
        var projects = importProjects.Where(p => p.ParentPuid.IsNullOrWhiteSpace()).ToList();

        //检查：有父项目
        if (request.Puid.IsNotNullAndWhiteSpace())
        {
            WorkflowProjectModel currentIssue = auditModel?.Data.Projects.Find(p => p.Puid == request.Puid);
            // The audit's own projects are searched first, so a parent present in the audit data
            // takes precedence; only when it is absent there is the stored project fetched through
            // a query.
            var parentProject = currentIssue ?? await _sender.Send(new GetProjectModelByPuidQuery { Puid = request.Puid });

            //检查：父项目不存在
            if (parentProject == null)
                return ProjectsImportResult.NewError("指定的父项目不存在");

            //检查：导入项目完成时间超过父级
            var outOfCapacityProjects = importProjects.Where(p => p.EndOn > parentProject.FinalEndOn);
            // Every import item is checked, nested ones included; all offenders are reported by
            // their No, and the method returns before any parent assignment happens.
            if (outOfCapacityProjects.Any())
            {
                foreach (var project in outOfCapacityProjects)
                {
                    result.AddError(project.No, ["项目" + project.Title + "完成时间不能超过" + parentProject.FinalEndOn.ToDateString("yyyy-MM-dd")]);
                }
                return result;
            }

            //更新父级项目信息
            foreach (var project in projects)
            {
                project.ParentPuid = request.Puid;
                // Example: a parent at IdLevel 2 gives each top-level import level 3, then
                // ResetProjectLevels sets their children to 4 and grandchildren to 5.
                project.IdLevel = parentProject.IdLevel + 1;

                ResetProjectLevels(importProjects, project.Puid, project.IdLevel);
            }
        }

        //检查：重复指标
        var existProjects = auditModel?.Data.Projects.Where(p => (p.PersonLiableId?.IsNotNullAndWhiteSpace() ?? false) && (p.Title?.IsNotNullAndWhiteSpace() ?? false)).ToList() ?? new List<WorkflowProjectModel>();
        return CheckDuplicateProjects(existProjects, importProjects);
    }

    /// <summary>递归循环赋值IDLevel和ParentPuid字段</summary>
    public static void ResetProjectLevels(IEnumerable<ImportProjectModel?> projects, string? parentId, int level)
    {
        // Depth-first: each child gets one more than the level passed in, and its own children are
        // then visited with that new level.
        var children = projects.Where(p => p.ParentPuid == parentId);
        foreach (var child in children)
        {
            child.IdLevel = level + 1;
            ResetProjectLevels(projects, child.Puid, child.IdLevel);
        }
    }

    /// <summary>检查重复项目</summary>
    public static ProjectsImportResult CheckDuplicateProjects(IEnumerable<WorkflowProjectModel> existProjects, IEnumerable<ImportProjectModel> importProjects)
    {
        ProjectsImportResult result = new();

        Dictionary<string, string> importHashPuidDict = [];
        foreach (var project in importProjects)
        {
            string hash = project.GetUniquenessHash(true);
            // A later import with the same hash overwrites the earlier entry, so only the last
            // Puid per hash is remembered and reported.
            importHashPuidDict[hash] = project.Puid;
        }

        // ToDictionary throws if two existing projects share a Puid.
        var issueHashDict = existProjects.ToDictionary(p => p.Puid, p => p.GetUniquenessHash(true));
        var duplicatedHashes = existProjects.Select(p => issueHashDict[p.Puid]).Where(key => importHashPuidDict.ContainsKey(key));
        if (duplicatedHashes is not null && duplicatedHashes.Any())
        {
            // Each matching existing hash maps back to an import Puid; the set drops repeats when
            // several existing projects share one hash.
            var duplicatedPuids = duplicatedHashes.Select(hash => importHashPuidDict[hash]).ToHashSet();
            List<ImportProjectModel> duplicatedProjects = importProjects.Where(i => duplicatedPuids.Contains(i.Puid)).ToList();
            result.InitDuplicatedError(duplicatedProjects);
        }

        return result;
    }
}
