/*
 * Writes project data through Dapper, opening a connection per call via Conn(): soft or hard
 * deletes, removal of link rows, de-duplicated bulk inserts of link rows, descendant queries over
 * id ranges from ProjectIdTree, and a refresh of a project's stakeholder row computed by database
 * functions. Multi-step writes run in one transaction; DeleteProjectAsync turns failures into
 * false while UpdateProjectStakeHoldersAsync logs and rethrows.
 */
#nullable enable
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Repositories.Implementations;

public class ProjectRepository : ProjectReadOnlyRepository, IProjectRepository
{
    private readonly IDateTime _time;
    private readonly ProjectIdTree _tree;
    private readonly ILogger<ProjectRepository> _logger;

    public ProjectRepository(IDbContext db, IDateTime time, ProjectIdTree tree, ILogger<ProjectRepository> logger) : base(db, tree)
    {
        _time = time;
        _tree = tree;
        _logger = logger;
    }

    /// <summary>
    /// With isPhysicalDelete the row is removed and the result is true only when exactly one row
    /// was deleted; otherwise the row is read and rewritten with IsDeleted, ModifiedOn and
    /// ModifiedBy set, inside one transaction.
    /// </summary>
    public async Task<bool> DeleteProjectAsync(long id, string deletedBy, bool isPhysicalDelete = false)
    {
        if (isPhysicalDelete == true)
        {
            int affected = await Conn().Where<Project>(w => w.Id == id).DeleteAsync();
            return affected == 1;
        }
        else
        {
            using (var conn = Conn())
            {
                conn.Open();
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        // If no project has this id, FirstOrDefaultAsync yields null and the next
                        // line throws; the catch below rolls back and the method returns false.
                        var project = await conn.Where<Project>(w => w.Id == id).FirstOrDefaultAsync(tran);
                        project.IsDeleted = true;
                        project.ModifiedOn = _time.Now;
                        project.ModifiedBy = deletedBy;
                        bool outcome = await conn.UpdateAsync(project, tran);
                        tran.Commit();
                        return outcome;
                    }
                    catch
                    {
                        tran.Rollback();
                        return false;
                    }
                }

            }

        }
    }

    /// <summary>  
    /// 删除 ProjectFollow 记录。
    /// </summary>
    /// <param name="id">项目Id。</param>
    /// <param name="userId">用户Id。</param>
    /// <returns></returns>
    public async Task<bool> DeleteProjectFollowAsync(long id, string userId)
    {
        // True only if exactly one row matched, so a missing link gives false rather than an
        // error.
        int affected = await Conn().Where<ProjectFollow>(w => w.ProjectId == id && w.UserId == userId).DeleteAsync();
        return affected == 1;
    }

    /// <summary>
    /// 删除 ProjectAttributeManager 。
    /// </summary>
    /// <param name="userId">人员Id。</param>
    /// <param name="attributeCode">附加属性Code。</param>
    /// <param name="attributeType">附加属性类型。</param>
    /// <returns></returns>
    public async Task<bool> DeleteProjectAttributeManagerAsync(string userId,string attributeCode, ProjectAttributeType attributeType)
    {
        int affected = await Conn().Where<ProjectAttributeManager>(w => w.UserId == userId && w.AttributeCode == attributeCode && (int)w.AttributeType == (int)attributeType).DeleteAsync();
        return affected == 1;
    }

    /// <summary>
    /// 删除 UsersProjects 。
    /// </summary>
    /// <param name="userId">人员Id。</param>
    /// <param name="projectPuid">项目Puid。</param>
    /// <returns></returns>
    public async Task<bool> DeleteUsersProjectsAsync(string userId, string projectPuid)
    {
        int affected = await Conn().Where<UsersProjects>(w => w.UserId == userId && w.ProjectPuid == projectPuid).DeleteAsync();
        return affected == 1;
    }

    /// <summary>
    /// 删除 OrganizationsProjects 。
    /// </summary>
    /// <param name="organizationId">组织Id。</param>
    /// <param name="projectPuid">项目Puid。</param>
    /// <returns></returns>
    public async Task<bool> DeleteOrganizationsProjectsAsync(string organizationId, string projectPuid)
    {
        int affected = await Conn().Where<OrganizationsProjects>(w => w.OrganizationId == organizationId && w.ProjectPuid == projectPuid).DeleteAsync();
        return affected == 1;
    }

    /// <summary>
    /// Adds a manager row for each user not yet linked to this attribute code and type. Example:
    /// userIds [a, a, b] with b already stored leaves [a], so one row for a is inserted and nothing
    /// is written for b.
    /// </summary>
    public async Task InsertProjectAttributeManagersAsync(IEnumerable<string> userIds, string attributeCode, ProjectAttributeType attributeType, string createdBy)
    {
        // Distinct and Except are lazy: the sequence is evaluated by Any and again when
        // InsertAsync enumerates the projected rows, so CreatedOn takes _time.Now per row at that
        // point.
        var newManagers = userIds.Distinct();

        // Asks the database which of the given ids already have a row for this code and type; the
        // list is bound as an array for any(@userIds).
        var existingManagers = await Conn().QueryAsync<string>($@"select user_id from project_attribute_manager 
                    where attribute_code = @attributeCode 
                    and attribute_type = @attributeType
                    and user_id = any(@userIds)", new { userIds, attributeCode, attributeType });

        if (existingManagers.Any())
        {
            newManagers = newManagers.Except(existingManagers);
        }

        if (newManagers.Any())
        {
            var items = newManagers.Select(userId => new ProjectAttributeManager { UserId = userId, AttributeCode = attributeCode, AttributeType = attributeType, CreatedBy = createdBy, CreatedOn = _time.Now });
            await base.InsertAsync(items);
        }
    }

    /// <summary>
    /// Same pattern as InsertProjectAttributeManagersAsync, keyed on project puid: de-duplicate,
    /// drop users already linked, insert the rest with createdBy.
    /// </summary>
    public async Task InsertUsersProjectsAsync(IEnumerable<string> userIds, string projectPuid, string createdBy)
    {
        var newUsersProjects = userIds.Distinct();
        var existUsersProjects = await Conn().QueryAsync<string>($@"select user_id from users_projects up
                    where up.project_puid = @projectPuid 
                         and user_id = any(@userIds)", new { userIds, projectPuid });

        if (existUsersProjects.Any())
        {
            newUsersProjects = newUsersProjects.Except(existUsersProjects);
        }

        if (newUsersProjects.Any())
        {
            var items = newUsersProjects.Select(id => new UsersProjects
            {
                UserId = id,
                ProjectPuid = projectPuid,
                CreatedBy = createdBy,
                CreatedOn = _time.Now
            });
            await base.InsertAsync(items);
        }
    }

    /// <summary>
    /// Returns whether any non-deleted project has an id strictly between id and NextOf(id),
    /// optionally limited to the given show statuses. For example, if NextOf(100) were 200, rows
    /// 101 through 199 are checked.
    /// </summary>
    public async Task<bool> HasAnySubProjects(long id, params ProjectShowStatus[] showStatuses)
    {
        using var conn = Conn();
        var thisNextId = _tree.NextOf(id);

        var thisLevel = _tree.LevelOf(id);
        var subLevel = thisLevel + 1;

        var dbset = conn.Where<Project>(w => w.Id > id && w.Id < thisNextId && (w.IsDeleted == false));

        // A null or empty status array adds no filter, so every status counts.
        if (showStatuses?.Length > 0)
        {
            dbset = dbset.And(w => showStatuses.Contains(w.ShowStatus));
        }

        return await dbset.ExistsAsync();
    }

    /// <summary>
    /// Among non-deleted rows in the same id range that have a CompletedOn value, returns the one
    /// completed most recently, or null when none qualifies.
    /// </summary>
    public async Task<Project?> GetLatestCompletedDescendantProject(long id)
    {
        using var conn = Conn();
        var thisNextId = _tree.NextOf(id);

        var thisLevel = _tree.LevelOf(id);
        var subLevel = thisLevel + 1;
        return await conn.Where<Project>(w => w.Id > id && w.Id < thisNextId && (w.IsDeleted == false) && w.CompletedOn != null).OrderByDescing(o => o.CompletedOn).Limit(1).FirstOrDefaultAsync();

    }

    /// <summary>
    /// Creates or refreshes the project_stakeholders row for this project inside one transaction,
    /// using database functions that compute related users, orgs and viewers from the puid.
    /// </summary>
    public async Task UpdateProjectStakeHoldersAsync(long id)
    {
        using (var conn = Conn())
        {
            conn.Open();
            using var tran = conn.BeginTransaction();
            try
            {
                string? puid = await conn.ExecuteScalarAsync<string>("select puid from project where id=@id", new { id }, tran);
                // An unknown id or blank puid skips all writes; the transaction is still committed
                // with nothing changed.
                if (puid.IsNotNullAndWhiteSpace())
                {
                    bool exists = await conn.ExecuteScalarAsync<bool>("select exists (select id from project_stakeholders where id=@id)", new { id }, tran);

                    if (exists)
                    {
                        _logger.LogInformation("更新项目{id}的干系人数据", new { id });

                        var related = await conn.QueryAsync<string>("select unnest(compute_project_related_users(@puid))", new { puid }, tran);

                        // An existing row gets only users and orgs recomputed; viewers is filled
                        // only by the insert branch.
                        await conn.ExecuteAsync(@"update project_stakeholders ps 
                                      set users = array_to_tsvector(compute_project_related_users(@puid)),
                                          orgs = array_to_tsvector(compute_project_related_orgs(@puid))
                                      where ps.id = @id", new { id, puid }, tran);
                    }
                    else
                    {
                        _logger.LogInformation("插入项目{id}的干系人数据", new { id });
                        await conn.ExecuteAsync(@"insert into project_stakeholders
								    select p.id,
								    array_to_tsvector(compute_project_related_users(p.puid)) as users,
								    array_to_tsvector(compute_project_related_orgs(p.puid)) as orgs,
								    array_to_tsvector(compute_project_viewers(p.puid)) as viewers
								    from project p
								    where p.id = @id",
                                    new { id },
                                    tran);
                    }
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                // Any failure undoes the partial write, is logged with the project id, and is
                // rethrown to the caller.
                tran.Rollback();
                _logger.LogError("更新项目{id}的干系人数据发生错误，{@ex}", id, ex);
                throw;
            }
        }
    }

    /// <summary>  
    /// 项目是否有任何进度计划
    /// </summary>
    /// <param name="projectPuid">项目Puid。</param>
    /// <param name="showStatuses">进度列表的 ProjectShowStatus。</param>
    /// <returns></returns>
    public async Task<bool> HasAnyScheduleOf(string projectPuid, params ProjectShowStatus[] showStatuses)
    {
        using var conn = Conn();
        // The EXISTS is built in pieces: the status filter is appended only when statuses are
        // given, and the closing parenthesis is added last in both cases.
        var sql = $@"SELECT EXISTS(SELECT ps.id FROM project_schedule ps WHERE ps.project_puid = @projectPuid";

        if (showStatuses?.Length > 0)
        {
            sql += $" AND ps.show_status=ANY(@showStatuses)";
        }
        sql += ")";

        // Statuses are sent as an int array to match ANY(@showStatuses); a null array becomes an
        // empty one so the parameter object always has the property, though the SQL then does not
        // use it.
        var result = await conn.ExecuteScalarAsync<bool>(sql, new { projectPuid, showStatuses = showStatuses?.Select(s => (int)s).ToArray() ?? Array.Empty<int>() });

        return result;
    }
}
