/*
 * Answers read-only queries about projects, their attributes and the users and organizations
 * linked to them. Each method gets a connection from the base class's Conn() and runs a single
 * query, mostly through the Dapper.Smoothie Where builder and sometimes as raw SQL through Dapper.
 * Hierarchy lookups depend on the injected ProjectIdTree. A project's subtree is treated as the
 * ids after its own and before NextOf of its id, so tree questions become range filters on Id,
 * often combined with an IdLevel filter. Each of the three paged list queries has a matching count
 * method.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Repositories.Implementations;

public class ProjectReadOnlyRepository : RepositoryBase, IProjectReadOnlyRepository
{
    /// <summary>
    /// Supplies NextOf, LevelOf and AncestorsOf. These turn a project id into the id bounds and
    /// level used by the hierarchy filters below.
    /// </summary>
    private readonly ProjectIdTree _tree;

    public ProjectReadOnlyRepository(IDbContext db, ProjectIdTree tree) : base(db)
    {
        _tree = tree;
    }

    public Task<bool> ExistProjectAsync(IProjectUniquenessHash project)
    {
        // Compares the hash the project computes for itself with the stored UniquenessHash.
        // Deleted rows are not filtered out, so a deleted project with the same hash still makes
        // this return true.
        var hash = project.GetUniquenessHash(true);
        return Conn().Where<Project>(w => w.UniquenessHash == hash)
            .ExistsAsync();
    }
    
    public Task<bool> ExistProjectChildrenAsync(long fatherId)
    {
        var nextId = _tree.NextOf(fatherId);
        // Both bounds are exclusive, so the father itself never matches. Any non-deleted row in
        // the range counts, including grandchildren and deeper descendants, not only direct
        // children.
        return Conn().Where<Project>(w => w.IsDeleted == false && w.Id > fatherId && w.Id < nextId)
            .ExistsAsync();
    }
    
    public Task<Project?> GetMaxProjectAsync(int idLevel = 1, long parentId = 0, long nextParentId = long.MaxValue)
    {
        var conn = Conn();
        // A parentId of 0 removes the id bounds and finds the highest id at the given level across
        // the whole table. Otherwise the search stays inside the caller-supplied range, which is
        // not looked up in the tree. Descending order with a limit of 1 yields the maximum, or
        // null when nothing matches.
        if (parentId == 0)
            return conn.Where<Project>(w => w.IdLevel == idLevel)
                .OrderByDescing(o => o.Id)
                .Limit(1)
                .FirstOrDefaultAsync();
        
        return conn.Where<Project>(w => w.Id > parentId && w.Id < nextParentId && w.IdLevel == idLevel)
            .OrderByDescing(o => o.Id)
            .Limit(1)
            .FirstOrDefaultAsync();
    }
    
    public Task<Project?> GetProjectAsync(long id)
    {
        return Conn().Where<Project>(w => w.Id == id)
            .FirstOrDefaultAsync();
    }
    
    public Task<Project?> GetProjectByPuidAsync(string puid)
    {
        return Conn().Where<Project>(w => w.Puid==puid)
            .FirstOrDefaultAsync();
    }
    
    public Task<IEnumerable<Project>> GetProjectsByPuidsAsync(params string[] ids)
    {
        // With no puids the method returns an empty result without opening a query. Otherwise the
        // array is bound as a single parameter and matched with PostgreSQL's ANY, so a duplicated
        // puid still yields that row only once.
        if (ids == null || ids.Length == 0)
            return Task.FromResult(Enumerable.Empty<Project>());
        return Conn().Where<Project>("puid=ANY(@Ids)", new {Ids = ids})
            .QueryAsync();
    }
    
    public Task<IEnumerable<Project>> GetProjectsByFromSourceAsync(string fromSource)
    {
        return Conn().Where<Project>(w => w.FromSourceCode == fromSource)
            .QueryAsync();
    }
    
    public Task<ProjectAttribute?> GetProjectAttributeAsync(int id)
    {
        return Conn().Where<ProjectAttribute>(w => w.Id == id)
            .FirstOrDefaultAsync();
    }
    
    public Task<ProjectAttribute?> GetProjectAttributeAsync(ProjectAttributeType type, string code)
    {
        return Conn().QueryFirstOrDefaultAsync<ProjectAttribute>(@"select * from project_attribute where type = @type and code = @code", new {type, code});
    }
    
    public Task<IEnumerable<ProjectAttribute>> GetProjectAttributesAsync(ProjectAttributeType? type)
    {
        // With a type, attributes come back in rank order. Without one, they are grouped by type
        // and then ranked within each type.
        if (type.HasValue)
            return Conn().QueryAsync<ProjectAttribute>(@"select * from project_attribute where type = @type order by rank", new {type});
        return Conn().QueryAsync<ProjectAttribute>(@"select * from project_attribute order by type,rank");
    }
    
    public async Task<IEnumerable<Project>> GetSubProjectsAsync(long parentId, ProjectShowStatus? showStatus = null, bool includeDeleted=false,bool includeNotSent=false,bool onlySon=true)
    {
        using var conn = Conn();
        var nextParentId = _tree.NextOf(parentId);
        var level = _tree.LevelOf(parentId);
        // Example: for a parent at level 2, nextLevel is 3, so onlySon keeps only direct children.
        var nextLevel = level + 1;
        var query = conn.Where<Project>(w => w.Id > parentId && w.Id < nextParentId);
        // When the parent's level is 5 or more, the level filter is skipped and every descendant
        // in the range is returned even with onlySon set.
        if(onlySon && level<5)
            query = query.And(w => w.IdLevel == nextLevel);
        if(!includeDeleted)
            query = query.And(w => w.IsDeleted == false);
        // Rows still in ProjectStatus.Created are left out unless includeNotSent is true.
        if(!includeNotSent)
            query = query.And(w => w.Status != ProjectStatus.Created);
        if (showStatus.HasValue)
            query = query.And(w => w.ShowStatus == showStatus.Value);
        var list = await query.QueryAsync();
        return list;
    }
    
    public async Task<IEnumerable<Project>> GetFullTreeProjectsAsync(long id, bool includeNotSent = false)
    {
        using var conn = Conn();
        
        var level = _tree.LevelOf(id);
        // For a project below level 1, the search is re-anchored on the first id that AncestorsOf
        // returns. The whole subtree under that ancestor is loaded, not just the project's own
        // subtree.
        if (level > 1)
            id = _tree.AncestorsOf(id).First();
        var nextParentId = _tree.NextOf(id);
        // The inclusive lower bound includes the anchor project itself, unlike the strict bound in
        // GetSubProjectsAsync. Deleted rows are always excluded here, with no option to include
        // them.
        var query = conn.Where<Project>(w => w.Id >= id && w.Id < nextParentId && w.IsDeleted == false);
        if(!includeNotSent)
            query = query.And(w => w.Status != ProjectStatus.Created);
        var list = await query.QueryAsync();
        return list;
    }
    
    
    public Task<bool> ExistUsersProjectsAsync(string userId, string projectPuid)
    {
        return Conn().Where<UsersProjects>(w => w.UserId == userId && w.ProjectPuid == projectPuid)
            .ExistsAsync();
    }
    
    public Task<bool> ExistOrganizationsProjectsAsync(string organizationId, string projectPuid)
    {
        return Conn().Where<OrganizationsProjects>(w => w.OrganizationId == organizationId && w.ProjectPuid == projectPuid)
            .ExistsAsync();
    }
    
    public async Task<bool> ExistProjectAsync(long id)
    {
        var r=await Conn().Where<Project>(w => w.Id == id)
            .ExistsAsync();
        return r;
    }
    
    public async Task<bool> ExistProjectAsync(string puid)
    {
        var r=await Conn().Where<Project>(w => w.Puid == puid)
            .ExistsAsync();
        return r;
    }
    
    public Task<bool> IsFollowedProjectAsync(string userId,long projectId)
    {
        return Conn().Where<ProjectFollow>(w => w.ProjectId == projectId && w.UserId == userId)
            .ExistsAsync();
    }
    
    public Task<bool> ExistProjectAttributeByCodeAsync(string code)
    {
        return Conn().Where<ProjectAttribute>(w => w.Code == code)
            .ExistsAsync();
    }

    
    
    public Task<IEnumerable<ProjectAttributeManagerModel>> GetProjectAttributeManagersModelAsync(string attrCode, ProjectAttributeType attrType, int limit, int offset)
    {
        // Returns one page of an attribute's managers, newest assignment first. The inner joins
        // drop managers who have no vw_user_info row or no config_info entry for their status.
        // GetProjectAttributeManagersCountAsync counts project_attribute_manager rows without
        // those joins.
        const string sql = """
                      select ui.user_id,ui.name,ui.is_disabled, ci.content as user_status_name, ui.user_status, ui.org_full_path, pam.created_on
                      from project_attribute_manager pam 
                           inner join vw_user_info ui on pam.user_id = ui.user_id 
                           inner join config_info ci on ci.type=10 and ci.key=ui.user_status::text
                      where pam.attribute_code = @attrCode 
                        and pam.attribute_type = @attrType 
                      order by pam.created_on desc 
                    limit @limit offset @offset
        """;
        return Conn().QueryAsync<ProjectAttributeManagerModel>(sql, new {attrCode, attrType, limit, offset});
    }
    
    public Task<int> GetProjectAttributeManagersCountAsync(string attrCode, ProjectAttributeType attrType)
    {
        return Conn().Where<ProjectAttributeManager>(w => w.AttributeCode == attrCode && w.AttributeType == attrType)
            .CountAsync();
    }
    
    public Task<IEnumerable<UsersProjectsModel>> GetUsersProjectsModelAsync(string projectPuid, int limit, int offset)
    {
        // Returns one page of a project's linked users, newest link first. The inner join leaves
        // out links whose user_id has no user_info row, while GetUsersProjectsCountAsync counts
        // every link.
        const string sql = """
                    select up.user_id,ui.name,up.created_on,up.created_by
                    from users_projects up 
                        inner join user_info ui on up.user_id = ui.user_id 
                    where project_puid = @projectPuid
                    order by up.created_on desc 
                    limit @limit offset @offset
        """;
        return Conn().QueryAsync<UsersProjectsModel>(sql, new {projectPuid, limit, offset});
    }
    
    public Task<int> GetUsersProjectsCountAsync(string projectPuid)
    {
        return Conn().Where<UsersProjects>(w => w.ProjectPuid == projectPuid)
            .CountAsync();
    }
    
    /// <summary>
    /// Looks the organization up by OrgNumber, the same column that
    /// organizations_projects.organization_id joins to in the paged query below.
    /// </summary>
    public Task<bool> ExistOrganizationAsync(string orgNumber)
    {
        return Conn().Where<OrganizationInfo>(w => w.OrgNumber == orgNumber)
            .ExistsAsync();
    }
    
    public Task<IEnumerable<OrganizationsProjectsModel>> GetOrganizationsProjectsModelAsync(string projectPuid, int limit, int offset)
    {
        // Returns one page of a project's linked organizations, newest link first. Links with no
        // matching organization_info row are dropped by the inner join but still counted by
        // GetOrganizationsProjectsCountAsync.
        const string sql = """
                      select op.organization_id,oi.org_name,op.created_by
                      from organizations_projects op 
                        inner join organization_info oi on op.organization_id = oi.org_number 
                      where project_puid = @projectPuid
                      order by op.created_on desc
                    limit @limit offset @offset
        """;
        return Conn().QueryAsync<OrganizationsProjectsModel>(sql, new {projectPuid, limit, offset});
    }
    
    public Task<int> GetOrganizationsProjectsCountAsync(string projectPuid)
    {
        return Conn().Where<OrganizationsProjects>(w => w.ProjectPuid == projectPuid)
            .CountAsync();
    }
    
    
   
    
}
