/*
 * Reads and writes user permissions, stored per user and kind as an integer bit mask, plus user
 * existence checks and organization manager links, each call opening its own connection via
 * Conn(). Bit tests use value & @value = @value, so a request matches only when all of its bits
 * are set; removal clears bits instead of deleting rows. The full replace in
 * UpdateUserPermissionsAsync deletes and reinserts a user's rows in one transaction.
 */
#nullable enable
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Models;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Security;

namespace DrabeVex.Repositories.Implementations;

public class UserRepository : RepositoryBase, IUserRepository
{
    private readonly IDateTime _time;
    private readonly ICurrentUserService _currentUserService;

    public UserRepository(IDbContext db, IDateTime time, ICurrentUserService currentUserService) : base(db)
    {
        _time = time;
        _currentUserService = currentUserService;
    }

    #region 对用户权限的操作
    /// <summary>
    /// Clears the given bits from the user's mask for that kind and stamps latest_update_on.
    /// Example: stored 7 with value 2 becomes 5; the row stays even when the mask reaches 0. True
    /// only if exactly one row was updated.
    /// </summary>
    public async Task<bool> DeleteUserPermissionAsync(string userId, PermissionKind kind, int value)
    {
        int affected = await Conn().ExecuteAsync(@"update user_permission 
                  set value = value & (~ @Value) , latest_update_on = @Now
                  where user_id = @UserId
                  and kind = @Kind", new { UserId = userId, Kind = kind, Now = _time.Now, Value = value });
        return affected == 1;
    }

    public Task<bool> ExistUserAsync(string userid)
    {
        return Conn().Where<UserInfo>(w => w.UserId == userid).ExistsAsync();
    }


    public Task<bool> ExistUserPermissionAsync(string userid, PermissionKind kind)
    {
        return Conn().Where<UserPermission>(w => w.UserId == userid && (int)w.Kind == (int)kind).ExistsAsync();
    }

    /// <summary>
    /// 判断用户是否存在权限
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="kind"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public Task<bool> ExistUserPermissionAsync(string userid, PermissionKind kind, int value)
    {
        // True only when every requested bit is present. Example: stored 5 with value 4 gives
        // true, with value 6 gives false because 5 & 6 is 4.
        string sql = @"SELECT EXISTS (SELECT 1 FROM user_permission up WHERE up.user_id = @userid AND kind = @kind AND value & @value = @value)";
        var conn = Conn();
        return conn.ExecuteScalarAsync<bool>(sql, new { userid, kind, value });
    }

    public Task<int> GetPermissionUsersCount(PermissionKind kind, int value)
    {
        // Counts users whose mask contains all bits of value; a value of 0 matches every row of
        // that kind.
        return Conn().ExecuteScalarAsync<int>(@"select count(user_id) 
                    from user_permission
                where kind = @kind 
                  and value & @value = @value", new { kind, value });
    }

    /// <summary>
    /// 根据权限获取用户列表及姓名
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="value"></param>
    /// <param name="limit"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public Task<IEnumerable<PermissionUsersModel>> GetPermissionUsersModels(PermissionKind kind, int value, int limit, int offset)
    {
        // Pages through the same matches joined to user_info for name and org path, newest update
        // first; users without a user_info row are left out by the inner join.
        return Conn().QueryAsync<PermissionUsersModel>(@"select up.user_id,ui.name,ui.org_full_path 
                  from user_permission up
                    inner join user_info ui 
                        on up.user_id = ui.user_id 
                    where kind = @kind 
                    and value & @value = @value
                  order by latest_update_on desc
                  limit @limit offset @offset", new { kind, value, limit, offset });
    }

    /// <summary>
    /// 获取某用户的权限清单。
    /// </summary>
    /// <param name="userId">用户Id。</param>
    /// <returns></returns>
    public Task<IEnumerable<PermissionModel>> GetUserPermissionsAsync(string userId)
    {
        return Conn().QueryAsync<PermissionModel>(@"select kind,value from user_permission where user_id=@userId", new { userId });
    }

    public async Task InsertOrganizationManagersAsync(IEnumerable<string> userIds, string orgNumber)
    {
        // De-duplicates ids and skips those already managing orgNumber, as in the project link
        // inserts; CreatedBy comes from the current user service, not a parameter.
        var newManagers = userIds.Distinct();

        var existingManagers = await Conn().QueryAsync<string>($@"select user_id from organization_manager 
                    where org_number = @orgNumber
                    and user_id = any(@userIds)", new { userIds, orgNumber });

        if (existingManagers.Any())
        {
            newManagers = newManagers.Except(existingManagers);
        }

        if (newManagers.Any())
        {
            var items = newManagers.Select(id => new OrganizationManager { UserId = id, OrgNumber = orgNumber, CreatedBy = _currentUserService.UserId, CreatedOn = _time.Now });
            await Conn().InsertAsync(items);
        }

    }

    public Task InsertPermissionsAsync(IEnumerable<UserPermission> data)
    {
        return Conn().InsertAsync(data);
    }

    #endregion
    public Task UpdateUserPermissionAsync(UserPermission data)
    {
        return Conn().UpdateAsync(data);
    }

    public Task<bool> UpdateUserPermissionsAsync(IEnumerable<UserPermission> data)
    {
        return Conn().UpdateAsync(data);
    }

    /// <summary>  
    /// 清空已有权限，更新user权限
    /// </summary>
    /// <param name="userId">人员Id。</param>
    /// <param name="permissionModels">人员权限。</param>
    /// <returns></returns>
    public async Task<bool> UpdateUserPermissionsAsync(string userId, IEnumerable<PermissionModel> permissionModels)
    {
        using (var conn = Conn())
        {
            conn.Open();
            using (var tran = conn.BeginTransaction())
            {
                try
                {
                    // Deletes all of the user's rows before inserting the new set, so kinds
                    // missing from permissionModels are removed; any failure rolls both steps back
                    // and returns false instead of throwing.
                    await conn.Where<UserPermission>(w => w.UserId == userId).DeleteAsync(tran);
                    var dbset = permissionModels.Select(pm => new UserPermission { UserId = userId, Kind = pm.Kind, Value = pm.Value, LatestUpdateOn = _time.Now });
                    await conn.InsertAsync(dbset, tran);
                    tran.Commit();
                    return true;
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
