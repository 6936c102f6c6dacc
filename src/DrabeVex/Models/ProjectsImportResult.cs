/*
 * Holds the outcome of parsing a batch project import: row-keyed error messages, or the parsed
 * projects plus a map of imported projects that match existing ones. CheckMultiMatchProjects keys
 * imported and existing projects by their uniqueness hash, root ancestor and level. It records
 * each import that matches exactly one existing project in AppendProjectDict, and returns row
 * errors when a key matches several. FilterAppendProjects later uses that map to re-parent
 * children and drop the matched imports.
 */
using DrabeVex.Domain;

namespace DrabeVex.Models;

/// <summary>
/// 项目批量导入解析结果
/// </summary>
public class ProjectsImportResult
{
    /// <summary>
    /// A null ErrorModels makes the lifted comparison false, so the result then counts as
    /// importable.
    /// </summary>
    public bool CannotImport => ErrorModels?.Count > 0;

    /// <summary>
    /// 如果存在错误，则为null
    /// </summary>
    public List<ImportProjectModel>? Projects { get; set; }
    public string Message => CannotImport ? "批量导入失败" : "导入成功";

    /// <summary>
    /// Keys are import project Puids, values the Puid of the single existing project each one
    /// matched.
    /// </summary>
    public IDictionary<string, string> AppendProjectDict { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// Row number to that row's messages; key -1 holds errors not tied to a row.
    /// </summary>
    public Dictionary<int, string[]> ErrorModels { get; set; } = new();

    public ProjectsImportResult()
    {
    }

    public ProjectsImportResult(Dictionary<int, string[]> errors)
    {
        ErrorModels = errors;
    }

    public ProjectsImportResult(List<ImportProjectModel> projects)
    {
        Projects = projects;
    }
    /// <summary>
    /// Each row's messages are combined with Join(";"); key -1 is shown bare, other rows get a
    /// prefix, so row 3 with a and b becomes "第 3 行---错误信息: a;b".
    /// </summary>
    public string[] Errors
        => ErrorModels.Select((KeyValuePair<int, string[]> item) =>
        {
            var value = item.Value.Join(";");
            return item.Key == -1 ? value : $"第 {item.Key} 行---错误信息: {value}";
        }).ToArray();

    /// <summary>
    /// Appends instead of replacing: AddError(5, "x") then AddError(5, "y") leaves row 5 with x and
    /// y.
    /// </summary>
    public void AddError(int rowNum, params string[] errors)
    {
        if (ErrorModels.ContainsKey(rowNum))
        {
            var origins = ErrorModels[rowNum];
            ErrorModels[rowNum] = origins.Concat(errors).ToArray();
        }
        else
        {
            ErrorModels[rowNum] = errors;
        }
    }

    /// <summary>
    /// Replaces the whole map, dropping earlier errors, but only for non-empty input; ToDictionary
    /// throws if two projects share a No.
    /// </summary>
    public void InitDuplicatedError(IEnumerable<ImportProjectModel> duplicatedProjects)
    {
        if (duplicatedProjects.Any()) ErrorModels = duplicatedProjects.ToDictionary(item => item.No, item => new[] { $"项目{item.Title}已存在" });
    }

    /// <summary>
    /// Same replace-on-non-empty behaviour, with one fixed message per listed row.
    /// </summary>
    public void Init5LevelError(IEnumerable<ImportProjectModel> levelProjects)
    {
        if (levelProjects.Any()) ErrorModels = levelProjects.ToDictionary(item => item.No, _ => new[] { $"项目层级数不能超过五层" });
    }

    /// <summary>
    /// Points children of matched imports at the existing project's Puid, then filters out the
    /// matched imports; with an empty map the input comes back unchanged.
    /// </summary>
    public IEnumerable<ImportProjectModel> FilterAppendProjects(IEnumerable<ImportProjectModel> projects)
    {
        if (AppendProjectDict?.Any() is true)
        {
            foreach (var project in projects)
            {
                if (project.ParentPuid is not null && AppendProjectDict.ContainsKey(project.ParentPuid))
                    project.ParentPuid = AppendProjectDict[project.ParentPuid];
            }
            return projects.Where(m => !AppendProjectDict.ContainsKey(m.Puid));
        }

        return projects;
    }

    /// <summary>
    /// Example: uniqueness hash h, ancestor hash r and level 2 give "h_r_2", so equal projects
    /// under different roots or at different levels get different keys.
    /// </summary>
    private static string GetHash(IProjectUniquenessHash project, int level, string ancestorId) 
        => $"{project.GetUniquenessHash(false)}_{ancestorId}_{level}";

    /// <summary>
    /// Sorting by IdLevel visits parents before children: a root maps to its own uniqueness hash
    /// and each child copies its parent's entry, so every Puid ends up with its root's hash. A
    /// parent that is absent or not at a lower level makes the indexer throw.
    /// </summary>
    private static IDictionary<string, string> GetAncestorHash(IEnumerable<IProjectUniquenessHash> projects)
    {
        Dictionary<string, string> ancestorDict = new();

        foreach (var project in projects.OrderBy(p => p.IdLevel))
        {
            ancestorDict[project.Puid] = project.ParentPuid.IsNullOrWhiteSpace()
                ? project.GetUniquenessHash(false) : ancestorDict[project.ParentPuid];
        }

        return ancestorDict;
    }

    public static ProjectsImportResult CheckMultiMatchProjects(
        IEnumerable<WorkflowProjectModel> existProjects, IEnumerable<ImportProjectModel> importProjects)
    {
        var result = new ProjectsImportResult();
        
        // Hash to import Puid; imports with equal hashes keep only the last one.
        var importHashPuidDict = new Dictionary<string, string>();
        var orderProjects = Enumerable.Empty<IProjectUniquenessHash>().Concat(importProjects).Concat(existProjects)
            .OrderBy(p => p.IdLevel);
        var ancestorHash = GetAncestorHash(orderProjects);
        foreach (var importProject in importProjects)
        {
            var key = GetHash(importProject, importProject.IdLevel, ancestorHash[importProject.Puid]);
            importHashPuidDict[key] = importProject.Puid;
        }

        var existProjectHashDict = existProjects.ToDictionary(p => p.Puid, 
            p => GetHash(p, p.IdLevel, ancestorHash[p.Puid]));
            
        var duplicatedHashes = existProjects.Select(p => existProjectHashDict[p.Puid]).Where(key =>
            importHashPuidDict.ContainsKey(key));
        if (duplicatedHashes?.Any() is true)
        {
            var target = existProjects.Where(p => duplicatedHashes.Contains(existProjectHashDict[p.Puid]));

            if (target.Any())
            {
                // A hash shared by more than one existing project leaves the import with no single
                // match.
                var invalidGroup = target.GroupBy(p => existProjectHashDict[p.Puid], p => p.Puid)
                    .Where(g => g.Count() > 1);
                if (invalidGroup.Any())
                {
                    var invalidPuids = invalidGroup.Select(g => importHashPuidDict[g.Key]).ToHashSet();
                    var invalidProjects = importProjects.Where(p => invalidPuids.Contains(p.Puid));
                    foreach (var invalidProject in invalidProjects)
                    {
                        result.AddError(invalidProject.No, "存在多个符合条件的父项目");
                    }
                    // Returns with only these row errors and an empty AppendProjectDict.
                    return result;
                }
                else
                {
                    // The grouping check leaves one existing project per hash, so each import Puid
                    // key occurs once.
                    result.AppendProjectDict = target.ToDictionary(
                        p => importHashPuidDict[GetHash(p, p.IdLevel, ancestorHash[p.Puid])],
                        p => p.Puid);
                    var validatedHashes = target.Select(p => existProjectHashDict[p.Puid]);
                    duplicatedHashes = duplicatedHashes.Except(validatedHashes).ToList();
                }
            }

            var duplicatedPuids = duplicatedHashes.Select(hash =>  importHashPuidDict[hash]).ToHashSet();
            var duplicatedProjects = importProjects.Where(i => duplicatedPuids.Contains(i.Puid)).ToList();
            result.InitDuplicatedError(duplicatedProjects);
        }
        else
        {
            var issueHashDict = existProjects.ToDictionary(p => p.Puid, 
                p => GetHash(p, p.IdLevel, ancestorHash[p.Puid]));
            
            duplicatedHashes = existProjects.Select(p => issueHashDict[p.Puid]).Where(key =>
                importHashPuidDict.ContainsKey(key));
            if (duplicatedHashes?.Any() is true)
            {
                var target = existProjects.Where(p => duplicatedHashes.Contains(issueHashDict[p.Puid]));

                if (target.Any())
                {
                    var invalidGroup = target.GroupBy(p => issueHashDict[p.Puid], p => p.Puid)
                        .Where(g => g.Count() > 1);
                    if (invalidGroup.Any())
                    {
                        var invalidPuids = invalidGroup.Select(g => importHashPuidDict[g.Key]).ToHashSet();
                        var invalidProjects = importProjects.Where(p => invalidPuids.Contains(p.Puid));
                        foreach (var invalidProject in invalidProjects)
                        {
                            result.AddError(invalidProject.No, "存在多个符合条件的父项目");
                        }
                        return result;
                    }
                    else
                    {
                        result.AppendProjectDict = target.ToDictionary(
                            p => importHashPuidDict[issueHashDict[p.Puid]], p => p.Puid);
                        var issueHashInAppendTarget = target.Select(p => issueHashDict[p.Puid]);
                        duplicatedHashes = duplicatedHashes.Except(issueHashInAppendTarget)
                            .ToList();
                    }
                }
                
                var duplicatedPuids = duplicatedHashes.Select(hash => importHashPuidDict[hash]).ToHashSet();
                var duplicatedProjects = importProjects.Where(i => duplicatedPuids.Contains(i.Puid)).ToList();
                result.InitDuplicatedError(duplicatedProjects);
            }
        }
        
        return result;
    }

    public static ProjectsImportResult NewError(string error)
    {
        var result = new ProjectsImportResult();
        // Row -1 makes Errors show the message without a row prefix.
        result.AddError(-1, error);
        return result;
    }
}
