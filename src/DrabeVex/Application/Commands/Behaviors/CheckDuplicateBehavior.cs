/*
 * Rejects an import whose own items collide. Each project's uniqueness hash is compared with every
 * other's, and any project that shares a hash with another is reported through
 * InitDuplicatedError. Handle passes the request on to next only when the resulting CannotImport
 * is false.
 */
using MediatR;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Application.Commands.Behaviors;

///<summary>前置检查重复项目</summary>
[ServiceOrder(0)]
public class CheckDuplicateBehavior : IPipelineBehavior<CheckImportCommand, ProjectsImportResult>
{
    public async Task<ProjectsImportResult> Handle(CheckImportCommand request, RequestHandlerDelegate<ProjectsImportResult> next, CancellationToken cancellationToken)
    {
        var result = CheckProjects(request.Projects);
        if (!result.CannotImport)
        {
            return await next();
        }
        return result;
    }

    public ProjectsImportResult CheckProjects(IEnumerable<ImportProjectModel> importProjects)
    {
        ProjectsImportResult result = new();
        if (importProjects == null || !importProjects.Any()) 
        {
            return result;
        }

        Dictionary<string, string> importPuidParentHashDict = [];
        foreach (var project in importProjects)
        {
            string hash = project.GetUniquenessHash(true);
            // Keyed by Puid, so items with the same Puid share whichever hash was written last.
            importPuidParentHashDict[project.Puid] = hash;
        }
        // Example: hashes h1, h1, h2 flag the first two items. Each item is counted against the
        // whole list, so cost grows with the square of its size.
        var duplicates = importProjects.Where(item => importProjects.Count(x => importPuidParentHashDict[x.Puid] == importPuidParentHashDict[item.Puid]) > 1);
        if (duplicates.Any()) 
        {
            result.InitDuplicatedError(duplicates);
            return result;
        }

        return result;
    }
}
