/*
 * Answers access and permission questions about projects and users by running SQL through Dapper,
 * leaving most of the rules to database functions such as compute_project_add_powers and
 * is_user_be_manage. The stakeholder checks call IsAdmin first, so the "drabevex" id and
 * admin-role users are let through before any project query. Overloads that take a puid look up
 * the numeric project id and hand it to the id-based overload. The search variant of
 * IsProjectStakeholder also uses the injected ProjectIdTree and builds full-text queries from what
 * the user manages. Connections come from IDbContext, and methods that wrap them in using dispose
 * them on return.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Models;
using DrabeVex.Security;
using DrabeVex.Security.Permissions;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace DrabeVex.Repositories.Implementations;

public class HelperRepository : IHelperRepository
{
    private readonly IDbContext _db;
    /// <summary>
    /// Read only by the forSearch branch of IsProjectStakeholder, to move a deeper project id to an
    /// ancestor id.
    /// </summary>
    private readonly ProjectIdTree _projectIdTree;

    public HelperRepository(IDbContext db, ProjectIdTree projectIdTree)
    {
        _db = db;
        _projectIdTree = projectIdTree;
    }

    protected IDbConnection Conn() => _db.GetConnection();

    /// <summary>
    /// The user id "drabevex" always counts as administrator without a database lookup.
    /// </summary>
    private async Task<bool> IsAdmin(string userId) => userId == "drabevex" || await IsInRole(userId);

    /// <summary>
    /// Roles are held as an array column; the default role checked is "admin". The "drabevex"
    /// shortcut applies to every role, not only admin.
    /// </summary>
    public async Task<bool> IsInRole(string userId, string role = "admin") =>
        userId == "drabevex" || await Conn().ExecuteScalarAsync<bool>($"select exists(select user_id from user_info where user_id=@UserId and @Role=ANY(roles))", new { UserId = userId, Role = role });

    /// <summary>
    /// The database function decides the answer; the arguments go in as project puid first, then
    /// the current user.
    /// </summary>
    public Task<bool> IsOrgManagerOfProjectCreatedBy(string puid, string currentUserId) =>
        Conn().ExecuteScalarAsync<bool>($"SELECT is_project_created_by_org_manager(@puid,@currentUserId)", new { puid, currentUserId });

    public Task<bool> IsOrgManagerOfProjectAccountabilityUnit(string puid, string currentUserId) =>
        Conn().ExecuteScalarAsync<bool>($"SELECT is_project_accountability_unit_org_manager(@puid,@currentUserId)", new { puid, currentUserId });

    public Task<string> GetCurrentReceiptHandler(string puid) =>
        Conn().ExecuteScalarAsync<string>("SELECT get_project_receipt_current_handler(@puid)", new { puid });

    /// <summary>
    /// The user being checked is passed first and the current user second, in the order the
    /// database function takes them.
    /// </summary>
    public Task<bool> IsOrgManagerOfUser(string userid, string currentUserId) =>
        Conn().ExecuteScalarAsync<bool>($"SELECT is_user_be_manage(@userid,@currentUserId)", new { userid, currentUserId });

    /// <summary>
    /// Each row the function returns is read as one string.
    /// </summary>
    public Task<IEnumerable<string>> GetProjectStakeholders(long id) =>
        Conn().QueryAsync<string>("SELECT get_project_stakeholders(@id)", new { id });

    /// <summary>
    /// Admins get back exactly the ids they passed, unfiltered. The admin check runs before the
    /// empty-input check, so an admin with no ids gets an empty array.
    /// </summary>
    public async Task<long[]> GetSecretProjectStakeholderIds(string userId, params long[] ids)
    {
        if (await IsAdmin(userId)) return ids;
        if (userId.IsNullOrEmpty() || ids.Length == 0) return [];

        using var conn = Conn();
        // User ids are matched as tsquery terms against the users, viewers and orgs columns.
        // Because of UNION ALL, an id can appear more than once: with ids [7], a user listed in
        // users who also manages an org in orgs gets [7, 7].
        var result = await conn.QueryAsync<long>(
            "(SELECT ps.id FROM project_stakeholders ps WHERE ps.id = ANY(@ids) AND(ps.users @@ @userId::tsquery OR ps.viewers @@ @userId::tsquery)) UNION ALL (SELECT ps.id FROM project_stakeholders ps INNER JOIN organization_manager om ON ps.orgs @@ om.org_number::tsquery WHERE ps.id = ANY(@ids) AND om.user_id = @userId)",
            new { ids, userId });
        return result.ToArray();
    }

    /// <summary>
    /// Permission values are bit flags: the check passes only if every bit of Create5LevelProject is set
    /// in the stored value, e.g. a stored 6 with a flag of 2 passes, 4 with 2 does not.
    /// </summary>
    public Task<bool> HasFiveLevelProjectCreatePower(string userId) =>
        Conn().ExecuteScalarAsync<bool>(@"SELECT EXISTS (SELECT 1 FROM user_permission up WHERE up.user_id = @UserId AND kind = @Kind AND value & @Value = @Value)",
            new
            {
                Kind = PermissionKind.Project,
                Value = ProjectPermission.Create5LevelProject,
                UserId = userId
            });

    public async Task<IEnumerable<string>> GetProjectStakeholders(string puid)
    {
        using var conn = Conn();
        // An unknown puid gives the default id 0, which is still passed on to the database
        // function.
        var id = await conn.QueryFirstOrDefaultAsync<long>("SELECT id FROM project WHERE puid=@puid", new { puid });
        var stakeholderIds = await GetProjectStakeholders(id);
        return stakeholderIds;

    }

    /// <summary>
    /// The puid is turned into an id and the id overload does the check. An unknown puid gives id
    /// 0, which that overload answers with false.
    /// </summary>
    public async Task<bool> IsProjectStakeholder(string puid, string userId, bool forSearch = false)
    {
        if (await IsAdmin(userId)) return true;
        if (userId.IsNullOrEmpty() || puid.IsNullOrEmpty()) return false;
        using var conn = Conn();
        var id = await conn.QueryFirstOrDefaultAsync<long>("SELECT id FROM project WHERE puid=@puid", new { puid });
        var isStakeholder = await IsProjectStakeholder(id, userId, forSearch);
        return isStakeholder;
    }
    public async Task<bool> IsProjectStakeholder(long id, string userId, bool forSearch = false)
    {
        if (await IsAdmin(userId)) return true;
        if (userId.IsNullOrEmpty() || id == 0) return false;
        using var conn = Conn();
        if (forSearch)
        {
            // When the project is below level 1, the check moves to the first id AncestorsOf
            // returns, and that id is the one matched in project_search.
            var level = _projectIdTree.LevelOf(id);
            if (level > 1)
                id = _projectIdTree.AncestorsOf(id).First();

            var orgNumbers = await _db.GetConnection()
                .QueryAsync<string>("select org_number from organization_manager where user_id=@userId",
                    new { userId });
            HashSet<string> orgs = orgNumbers.ToHashSet();
            // The org numbers are joined into a tsquery that matches any one of them, for example
            // "10" and "20" give "10 | 20".
            string orgQuery = string.Join(" | ", orgs);
            string managerOrgFilter = string.Empty;
            // The clause is added only when the user manages at least one org. orgQuery is still
            // passed as a parameter when it is unused.
            if (orgs.Count > 0)
                managerOrgFilter = " OR s.related_orgs @@ @orgQuery::tsquery";

            var attributeNumbers = await _db.GetConnection()
                .QueryAsync<string>($"select attribute_code from project_attribute_manager where user_id=@userId and attribute_type={(int)ProjectAttributeType.Group}",
                    new { userId });
            HashSet<string> groups = attributeNumbers.ToHashSet();
            string groupQuery = string.Join(" | ", groups);
            string managerGroupsFilter = string.Empty;
            if (groups.Count > 0)
                managerGroupsFilter = " OR s.groups @@ @groupQuery::tsquery";

            var categoryNumbers = await _db.GetConnection()
                .QueryAsync<string>($"select attribute_code from project_attribute_manager where user_id=@userId and attribute_type={(int)ProjectAttributeType.Category}",
                    new { userId });
            HashSet<string> categories = categoryNumbers.ToHashSet();
            string categoryQuery = string.Join(" | ", categories);
            string categoryFilter = string.Empty;
            if (categories.Count > 0)
                categoryFilter = " OR s.categories @@ @categoryQuery::tsquery";

            // A single condition that passes if the user is named in stakeholders or matches any
            // of the manager clauses that were added.
            List<string> filters = new()
            {
                $"(s.stakeholders @@ @userId::tsquery{managerOrgFilter}{managerGroupsFilter}{categoryFilter})",
            };
            string sql = "select s.id from project_search s";
            // The list always holds one entry, so the id and stakeholder condition are always
            // appended.
            if (filters.Count > 0)
                sql += " where s.id=@id AND " + string.Join(" AND ", filters);

            var isStakeholderForSearch = await conn.ExecuteScalarAsync<bool>("SELECT EXISTS(" + sql + ")", new { id, userId, orgQuery, groupQuery, categoryQuery });
            return isStakeholderForSearch;
        }
        // Direct users and viewers are checked first. The org-manager query runs only when that
        // check fails.
        var isStakeholder = await conn.ExecuteScalarAsync<bool>(@"SELECT EXISTS(SELECT ps.id FROM project_stakeholders ps WHERE ps.id = @id AND(ps.users @@ @userId::tsquery OR ps.viewers @@ @userId::tsquery))", new { id, userId });
        if (!isStakeholder)
        {
            var isOrgStakeholder = await conn.ExecuteScalarAsync<bool>(@"SELECT EXISTS(SELECT ps.id FROM project_stakeholders ps INNER JOIN organization_manager om ON ps.orgs @@ om.org_number::tsquery WHERE ps.id = @id AND om.user_id = @userId)", new { id, userId });
            isStakeholder = isOrgStakeholder;
        }
        return isStakeholder;
    }

    public async Task<bool> HasProjectReceiptTurnPower(string puid, string userId)
    {
        var conn = Conn();
        using (conn)
        {
            // True when the user id is an element of the array the database function computes for
            // this project.
            var ps = await conn.ExecuteScalarAsync<bool>($"select @userId = ANY(compute_project_receipt_turn_powers(@puid))",
                new { puid, userId });
            return ps;
        }
    }

    public async Task<bool> HasProjectAddPower(string puid, string userId)
    {
        var conn = Conn();
        using (conn)
        {
            // Being listed is not enough: the project must also exist, have id_level below 5 and
            // not be deleted. A level-5 project returns false even for a listed user.
            var ps = await conn.ExecuteScalarAsync<bool>(
                "select exists(select 1 from project p where p.puid = @puid and p.id_level < 5 and p.is_deleted=false) and @userId = ANY(compute_project_add_powers(@puid))",
                new { puid, userId });
            return ps;
        }
    }

    public async Task<bool> HasProjectChangePower(string puid, string userId)
    {
        var conn = Conn();
        using (conn)
        {
            var ps = await conn.ExecuteScalarAsync<bool>($"select @userId = ANY(compute_project_change_powers(@puid))",
                new { puid, userId });
            return ps;
        }
    }

    public async Task<bool> HasProjectSchedulePower(string puid, string userId)
    {
        var conn = Conn();
        using (conn)
        {
            var ps = await conn.ExecuteScalarAsync<bool>($"select @userId = ANY(compute_project_schedule_powers(@puid))",
                new { puid, userId });
            return ps;
        }
    }

    public async Task<IEnumerable<ProjectPuidWithAddPowersModel>> GetProjectPuidWithAddPowersAsync(params string[] puids)
    {
        var conn = Conn();
        using (conn)
        {
            // One row per existing puid, with its add-power array. Unknown puids are left out, and
            // a puid listed twice still gives one row.
            var ps = await conn.QueryAsync<ProjectPuidWithAddPowersModel>(@"select p.puid,compute_project_add_powers(p.puid) as add_powers from project p where p.puid = ANY(@puids)",
                new
                {
                    puids
                });
            return ps;
        }
    }

    public async Task<IEnumerable<ProjectPuidWithChangePowersModel>> GetProjectPuidWithChangePowersAsync(params string[] puids)
    {
        var conn = Conn();
        using (conn)
        {
            // Same shape as the add-power batch, using the change-power function.
            var ps = await conn.QueryAsync<ProjectPuidWithChangePowersModel>(@"select p.puid,compute_project_change_powers(p.puid) as change_powers from project p where p.puid = ANY(@puids)",
                new
                {
                    puids
                });
            return ps;
        }
    }

    public async Task<IEnumerable<ProjectPuidWithSchedulePowersModel>> GetProjectPuidWithSchedulePowersAsync(params string[] puids)
    {
        var conn = Conn();
        using (conn)
        {
            // Same shape as the add-power batch, using the schedule-power function.
            var ps = await conn.QueryAsync<ProjectPuidWithSchedulePowersModel>(@"select p.puid,compute_project_schedule_powers(p.puid) as schedule_powers from project p where p.puid = ANY(@puids)",
                new
                {
                    puids
                });
            return ps;
        }
    }

    public async Task<IEnumerable<ProjectPuidWithReceiptTurnPowersModel>> GetProjectPuidWithReceiptTurnPowersAsync(params string[] puids)
    {
        var conn = Conn();
        using (conn)
        {
            // Same shape as the add-power batch, using the receipt-turn-power function.
            var ps = await conn.QueryAsync<ProjectPuidWithReceiptTurnPowersModel>(@"select p.puid,compute_project_receipt_turn_powers(p.puid) as receipt_turn_powers from project p where p.puid = ANY(@puids)",
                new
                {
                    puids
                });
            return ps;
        }
    }

    public async Task<bool> HasScheduleAsync(string projectPuid)
    {
        var conn = Conn();
        using (conn)
        {
            // True if any schedule row references the project puid.
            var ps = await conn.ExecuteScalarAsync<bool>("select exists(select id FROM project_schedule ps WHERE ps.project_puid =@projectPuid)",
                new
                {
                    projectPuid
                });
            return ps;
        }
    }

    public async Task<HashSet<string>> CheckProjectPuidsOfUserStakeholderAsync(string userId, string[] projectPuids)
    {
        // Admins get every puid they passed, and duplicates collapse in the set. For everyone else
        // the database function decides which puids come back.
        if (await IsAdmin(userId))
            return new HashSet<string>(projectPuids);
        var conn = Conn();
        using (conn)
        {
            var result = await conn.QueryAsync<string>(@"select check_user_stakeholder_projects(@userId,@projectPuids)",
                new
                {
                    userId,
                    projectPuids
                });
            return result.ToHashSet();
        }
    }

    public async Task<bool> HasChildrenProjectsAsync(string projectPuid)
    {
        var conn = Conn();
        using (conn)
        {
            // Only children that are not deleted count, so a project whose children are all
            // deleted reports none.
            var ps = await conn.ExecuteScalarAsync<bool>("select exists(select p.id FROM project p WHERE p.parent_puid =@projectPuid and is_deleted=false)",
                new
                {
                    projectPuid
                });
            return ps;
        }
    }
}
