/*
 * Declares user and permission persistence on top of IRepository. This covers reading a user's
 * permissions, paging users by permission kind and value, existence checks, inserting, updating
 * and deleting permissions, and adding organization managers.
 */
using DrabeVex.Application.Models;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Security;

namespace DrabeVex.Repositories;

public interface IUserRepository : IRepository
{
    Task<IEnumerable<PermissionModel>> GetUserPermissionsAsync(string userId);
    /// <summary>
    /// limit and offset page the results; GetPermissionUsersCount takes the same kind and value
    /// without paging.
    /// </summary>
    Task<IEnumerable<PermissionUsersModel>> GetPermissionUsersModels(PermissionKind kind, int value, int limit, int offset);
    Task<int> GetPermissionUsersCount(PermissionKind kind, int value);
    Task<bool> ExistUserAsync(string userid);
    Task<bool> ExistUserPermissionAsync(string userid, PermissionKind kind);
    /// <summary>
    /// This overload adds an int value to the kind-only check above.
    /// </summary>
    Task<bool> ExistUserPermissionAsync(string userid, PermissionKind kind, int value);
    Task<bool> UpdateUserPermissionsAsync(string userId, IEnumerable<PermissionModel> permissionModels);
    /// <summary>
    /// This overload takes UserPermission rows instead of a userId with PermissionModel entries.
    /// </summary>
    Task<bool> UpdateUserPermissionsAsync(IEnumerable<UserPermission> data);
    Task UpdateUserPermissionAsync(UserPermission data);
    Task InsertPermissionsAsync(IEnumerable<UserPermission> data);
    Task<bool> DeleteUserPermissionAsync(string userId, PermissionKind kind, int value);
    Task InsertOrganizationManagersAsync(IEnumerable<string> userIds, string orgNumber);
}
