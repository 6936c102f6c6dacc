/*
 * Checks a batch of projects for conflicts before they are saved, returning an empty
 * ProjectsCheckResult when nothing conflicts. Handle runs four checks in order and stops at the
 * first that fails. The checks are: hashes repeated inside the batch, projects deeper than level
 * 5, hashes held by a project change still under review, and hashes of other live projects in the
 * database. All checks compare the strings from GetUniquenessHash(true), so two projects conflict
 * exactly when those strings match.
 */
using Dapper;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace DrabeVex.Application.Commands.Handlers
{

    public class CheckProjectUniquenessHandler : IRequestHandler<CheckProjectUniquenessCommand, ProjectsCheckResult>
    {

        private readonly Database.IDbContext _db;
        private readonly ILogger<CheckProjectUniquenessHandler> _logger;

        public CheckProjectUniquenessHandler(Database.IDbContext db,
            ILogger<CheckProjectUniquenessHandler> logger)
        {
            _db = db;
            _logger = logger;
        }

        public async Task<ProjectsCheckResult> Handle(CheckProjectUniquenessCommand request, CancellationToken cancellationToken)
        {
            var result = new ProjectsCheckResult();
            var projects = request.Projects;
            // A null or empty batch has nothing to compare and returns the fresh result straight
            // away.
            if (projects == null || !projects.Any())
            {
                return result;
            }

            var checkResult = CheckProjectUniquness(projects);
            if (checkResult.IsInvalid)
            {
                return checkResult;
            }

            // Only reached when the batch has no internal duplicates, so a batch with both faults
            // reports only the duplicates.
            checkResult = Check5LevelProjectCreation(projects);
            if (checkResult.IsInvalid)
            {
                return checkResult;
            }

            // The in-batch check has already passed, so every hash here is distinct and each maps
            // to exactly one Puid.
            var projectsHashPuidDict = new Dictionary<string, string>();
            foreach (var item in projects)
            {
                var hash = item.GetUniquenessHash(true);
                projectsHashPuidDict[hash] = item.Puid;
            }

            using var conn = _db.GetConnection();

            // check in change.
            var duplicatedHashes = (await conn.QueryAsync<string>(@"select jsonb_array_elements_text(data->'project_hashes') from audit_info where data->'project_hashes' ?| @Hashes and status=@Reviewing and audit_type=@ChangeType and is_deleted = false", new
            {
                Hashes = projectsHashPuidDict.Keys.ToArray(),
                ChangeType=AuditType.ProjectChange,
                Reviewing=AuditStatus.Reviewing,
            })).ToHashSet();

            _logger.LogInformation("开始检查变更中的项目 {hashes}", duplicatedHashes);
            if (duplicatedHashes?.Any() == true)
            {
                // The audit query expands the whole project_hashes array of every matching row, so
                // it can return hashes of projects outside this batch. The ContainsKey filter
                // keeps only this batch's hashes before mapping them back to Puids.
                var duplicatedPuids = duplicatedHashes.Where(hash => projectsHashPuidDict.ContainsKey(hash))
                    .Select(hash => projectsHashPuidDict[hash]).ToHashSet();
                var duplicatedProjects = projects.Where(i => duplicatedPuids.Contains(i.Puid)).ToList();
                result.InitDuplicatedError(duplicatedProjects);
                return result;
            }

            // check in db
            duplicatedHashes = (await conn.QueryAsync<string>(@"select uniqueness_hash from project where is_deleted=false and uniqueness_hash=ANY(@Hashes) and not (puid=ANY(@Puids))", new
            {
                Hashes = projectsHashPuidDict.Keys.ToArray(),
                Puids = projects.Select(item => item.Puid).ToArray()
            })).ToHashSet();

            // The database query skips rows whose puid is in the batch, so a project being saved
            // again does not clash with its own stored row. Every returned hash came from the
            // Hashes list, so the lookup below needs no key check.
            if (duplicatedHashes?.Any() == true)
            {
                var duplicatedPuids = duplicatedHashes.Select(hash => projectsHashPuidDict[hash]).ToHashSet();
                var duplicatedProjects = projects.Where(i => duplicatedPuids.Contains(i.Puid)).ToList();
                result.InitDuplicatedError(duplicatedProjects);
                return result;
            }

            return result;

        }

        private ProjectsCheckResult Check5LevelProjectCreation(IEnumerable<IProjectUniquenessHash> importProjects)
        {
            var result = new ProjectsCheckResult();
            // A project at level 5 passes and one at level 6 or deeper fails; every failing Puid
            // is reported together, not just the first.
            var projects = importProjects.Where(p => p.IdLevel > 5);
            if (projects.Any())
            {
                result.IsInvalid = true;
                result.Message = "项目层级数不能超过五层";
                result.Invalid5LevelPuids=projects.Select(p => p.Puid).ToArray();
            }
            return result;
        }

        private ProjectsCheckResult CheckProjectUniquness(IEnumerable<IProjectUniquenessHash> importProjects)
        {
            var result = new ProjectsCheckResult();
            if (importProjects?.Any() != true)
            {
                return result;
            }
            var importPuidParentHashDict = new Dictionary<string, string>();
            foreach (var item in importProjects)
            {
                var hash = item.GetUniquenessHash(true);
                importPuidParentHashDict[item.Puid] = hash;
            }

            // For each project, counts the batch entries with the same hash, so the cost grows
            // with the square of the batch size. Example: A and B hash to h1 and C to h2; A and B
            // each count 2 and are both reported, while C counts 1 and is not. Entries sharing a
            // Puid share one dictionary entry, so they are reported as each other's duplicates.
            var duplicatedProjects = importProjects.Where(item => importProjects.Count(x => importPuidParentHashDict[x.Puid] == importPuidParentHashDict[item.Puid]) > 1);
            if (duplicatedProjects.Any())
            {
                var duplicated = duplicatedProjects.ToList();
                result.InitDuplicatedError(duplicated);
                return result;
            }


            return result;
        }






    }
}
