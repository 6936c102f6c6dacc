/*
 * Refreshes the display names and deleted flag of a batch of project models, in place, from the
 * database. Handle loads every enabled ProjectAttribute and indexes it first by type, then by
 * code. It also looks up which of the given puids belong to deleted projects. The four name-sync
 * helpers and SyncIsDeleted then overwrite fields on the same model objects. Nothing is written
 * back to the database.
 */
using Dapper;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers;

public class SyncProjectAttributeNamesHandler(IDbContext db) : IRequestHandler<SyncProjectAttributeNamesCommand>
{
    private readonly IDbContext _db = db;

    public async Task Handle(SyncProjectAttributeNamesCommand request, CancellationToken cancellationToken)
    {
        var projects = request.Projects;

        // An empty batch returns before any database access.
        if (!projects.Any())
        {
            return;
        }

        using var conn = _db.GetConnection();
        // Builds a two-level lookup, attribute type to code to attribute, and ToDictionary throws
        // if two enabled attributes of one type share a code.
        var attrsDict = (await conn
            .Where<ProjectAttribute>(_ => _.IsDisabled == false)
            .QueryAsync()).GroupBy(a => a.Type).ToDictionary(a => a.Key, a => a.ToDictionary(t => t.Code, t => t));

        // Puids are passed as one array so ANY matches them all in a single query, and the
        // resulting set gives quick membership checks in SyncIsDeleted.
        var deletedPuids = (await conn.QueryAsync<string>("select puid from project where puid=ANY(@Puids) and is_deleted=true", new { Puids = projects.Select(p => p.Puid).ToArray() })).ToHashSet();

        // Each helper indexes attrsDict by a fixed type, so the indexer throws
        // KeyNotFoundException when no enabled attribute of that type exists.
        SyncProjectTypeName(projects, attrsDict);
        SyncProjectLevelName(projects, attrsDict);
        SyncProjectGroupNames(projects, attrsDict);
        SyncProjectCategoryName(projects, attrsDict);
        SyncIsDeleted(projects, deletedPuids);
    }

    /// <summary>
    /// 本地项目类型应与集成项目类型一致
    /// </summary>
    private static void SyncProjectTypeName(IEnumerable<IProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict)
    {
        var typeDict = attrsDict[ProjectAttributeType.Type];
        // Projects whose code has no enabled attribute keep their current TypeName.
        var projs = projects.Where(p => typeDict.ContainsKey(p.TypeCode));
        foreach (var p in projs)
        {
            p.TypeName = typeDict[p.TypeCode].Name;
        }
    }

    /// <summary>
    /// 本地项目级别应与集成项目级别一致
    /// </summary>
    private static void SyncProjectLevelName(IEnumerable<IProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict)
    {
        var typeDict = attrsDict[ProjectAttributeType.Level];
        // An unknown level code leaves LevelName unchanged.
        var projs = projects.Where(p => typeDict.ContainsKey(p.LevelCode));
        foreach (var p in projs)
        {
            p.LevelName = typeDict[p.LevelCode].Name;
        }
    }

    /// <summary>
    /// 本地项目分组应与集成项目分组一致
    /// </summary>
    private static void SyncProjectGroupNames(IEnumerable<IProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict)
    {
        var attrDict = attrsDict[ProjectAttributeType.Group];
        // A project is updated only if every one of its group codes is known. One unknown code
        // leaves both arrays as they were, while an empty code list passes and yields empty names.
        var projs = projects.Where(p => p != null && p.GroupCodes.All(g => attrDict.ContainsKey(g)));
        foreach (var p in projs)
        {
            // Codes are sorted first so that GroupNames lines up, position for position, with the
            // sorted GroupCodes.
            p.GroupCodes = p.GroupCodes.OrderBy(g => g).ToArray();
            p.GroupNames = p.GroupCodes.Select(code => attrDict[code].Name).ToArray();
        }
    }

    private static void SyncProjectCategoryName(IEnumerable<IProjectModel> projects, Dictionary<ProjectAttributeType, Dictionary<string, ProjectAttribute>> attrsDict)
    {
        var typeDict = attrsDict[ProjectAttributeType.Category];
        // This is the same lookup as the other name syncs, applied to the Category attribute type.
        var projs = projects.Where(p => typeDict.ContainsKey(p.CategoryCode));
        foreach (var p in projs)
        {
            p.CategoryName = typeDict[p.CategoryCode].Name;
        }
    }

    /// <summary>
    /// 本地项目已被删除则更新为已删除状态
    /// </summary>
    private static void SyncIsDeleted(IEnumerable<IProjectModel> projects, HashSet<string> deletedPuids)
    {
        foreach (var p in projects)
        {
            // This only ever sets the flag to true, so a project missing from the deleted set
            // keeps its current IsDeleted value.
            if (deletedPuids.Contains(p.Puid))
            {
                p.IsDeleted = true;
            }
        }
    }
}
