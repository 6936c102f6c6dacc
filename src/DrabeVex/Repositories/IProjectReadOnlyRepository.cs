/*
 * Declares read-only lookups over projects, their attributes, and the user, organization and
 * follow links to them, which IProjectRepository inherits next to its write methods. Projects are
 * reached either by numeric id or by string puid. Each paged list method pairs with a count method
 * that takes the same filters, so callers can get a page and the total.
 */
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Repositories;

public interface IProjectReadOnlyRepository
{
    /// <summary>
    /// The nullable result means callers must handle the case where no project matches the id.
    /// </summary>
    Task<Project?> GetProjectAsync(long id);
    Task<Project?> GetProjectByPuidAsync(string id);
    Task<IEnumerable<Project>> GetProjectsByPuidsAsync(params string[] ids);
    Task<IEnumerable<Project>> GetProjectsByFromSourceAsync(string fromSource);

    Task<ProjectAttribute?> GetProjectAttributeAsync(int id);
    /// <summary>
    /// This overload finds an attribute by its type and code together instead of by its numeric id.
    /// </summary>
    Task<ProjectAttribute?> GetProjectAttributeAsync(ProjectAttributeType type, string code);
    Task<bool> ExistProjectAttributeByCodeAsync(string code);
    Task<IEnumerable<ProjectAttribute>> GetProjectAttributesAsync(ProjectAttributeType? type);

    /// <summary>
    /// These overloads check existence by uniqueness hash, by numeric id or by puid.
    /// </summary>
    Task<bool> ExistProjectAsync(IProjectUniquenessHash project);
    Task<bool> ExistProjectAsync(long id);
    Task<bool> ExistProjectAsync(string puid);
    Task<bool> ExistProjectChildrenAsync(long fatherId);

    /// <summary>
    /// 获取当前系统最大的已经发布的项目
    /// </summary>
    /// <param name="idLevel">项目节点类型</param>
    /// <param name="parentId">父项目id</param>
    /// <param name="nextParentId">下一个父项目的Id</param>
    /// <returns></returns>
    Task<Project?> GetMaxProjectAsync(int idLevel = 1, long parentId = 0, long nextParentId = long.MaxValue);

    /// <summary>
    /// 获取下一级项目状态
    /// </summary>
    /// <param name="parentId"></param>
    /// <param name="showStatus">如果没设置，则是空值，表示不区分</param>
    /// <param name="includeDeleted"></param>
    /// <param name="includeNotSent">进度计划组单独收集</param>
    /// <param name="onlySonLevel">是否只返回子项目而不是当前父类及其以下的全部项目信息</param>
    /// <returns></returns>
    Task<IEnumerable<Project>> GetSubProjectsAsync(long parentId, ProjectShowStatus? showStatus = null, bool includeDeleted = false, bool includeNotSent = false, bool onlySonLevel = true);

    /// <summary>
    /// 获取完整树状结构
    /// </summary>
    /// <returns></returns>
    Task<IEnumerable<Project>> GetFullTreeProjectsAsync(long id, bool includeNotSent = false);

    Task<bool> ExistUsersProjectsAsync(string userId, string projectPuid);

    Task<bool> ExistOrganizationsProjectsAsync(string organizationId, string projectPuid);

    /// <summary>
    /// 组织是否存在
    /// </summary>
    /// <param name="orgNumber">组织编码</param>
    /// <returns></returns>
    Task<bool> ExistOrganizationAsync(string orgNumber);

    Task<bool> IsFollowedProjectAsync(string userId, long projectId);

    /// <summary>
    /// The limit and offset arguments page this list; the count method below takes the same code
    /// and type for the total.
    /// </summary>
    Task<IEnumerable<ProjectAttributeManagerModel>> GetProjectAttributeManagersModelAsync(
        string attrCode, ProjectAttributeType attrType, int limit, int offset);

    Task<int> GetProjectAttributeManagersCountAsync(string attrCode, ProjectAttributeType attrType);
    /// <summary>
    /// This is paged by limit and offset, and its total comes from GetUsersProjectsCountAsync with
    /// the same puid.
    /// </summary>
    Task<IEnumerable<UsersProjectsModel>> GetUsersProjectsModelAsync(string projectPuid, int limit, int offset);
    Task<int> GetUsersProjectsCountAsync(string projectPuid);

    /// <summary>
    /// Pairs with GetOrganizationsProjectsCountAsync for the total under the same puid.
    /// </summary>
    Task<IEnumerable<OrganizationsProjectsModel>> GetOrganizationsProjectsModelAsync(string projectPuid, int limit,
        int offset);

    Task<int> GetOrganizationsProjectsCountAsync(string projectPuid);
}
