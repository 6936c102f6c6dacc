/*
 * Rebuilds each organization's slash-joined full path and copies it to the organization's users. A
 * call refreshes the organization-level materialized view, then walks down the tree from the given
 * organization or from every root. Each organization takes its path from its parent's stored path
 * and is saved before its children are handled, so a child always reads a parent path that is
 * already written. Organization cache entries are overwritten only when present, and changed
 * users' entries are removed.
 */
using System.Data;
using Dapper;
using Dapper.Smoothie;
using NorvoRix.Actors;
using NorvoRix.Cache;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using Proto;

namespace DrabeVex.Actors;

public class RefreshOrgFullPathActor(
    IDbContext db, 
    ILogger<RefreshOrgFullPathActor> logger, 
    IDateTime time,
    INorvoRixCache<UserInfo> usercache,
    INorvoRixCache<OrganizationInfo> orgcache,
    IActorProvider provider) : PersistActor(provider, logger)
{
    private readonly IDbContext _db = db;
    private readonly ILogger<RefreshOrgFullPathActor> _logger = logger;
    private readonly INorvoRixCache<UserInfo> _usercache = usercache;
    private readonly INorvoRixCache<OrganizationInfo> _orgcache = orgcache;
    private readonly IDateTime _time = time;

    public override async Task OnApply(object message, IContext context)
    {
        if (message is RefreshOrgFullPathMessage m)
        {
            await RefreshOrgFullPathAsync(m.OrgNumber);
        }
    }

    /// <summary>
    /// 更新组织的全路径和缓存的组织全路径
    /// </summary>
    /// <param name="org"></param>
    /// <returns></returns>
    private async Task UpdateOrgFullPathAsync(OrganizationInfoEntity org)
    {
        _logger.LogInformation("刷新组织完整路径: {orgName}({orgNumber})", org.OrgName, org.OrgNumber);

        using var conn = _db.GetConnection();

        /*查找父组织*/
        var parentOrgFullPath = await conn.ExecuteScalarAsync<string?>("select org_full_path from organization_info where org_number = @OrgNumber", new { OrgNumber = org.ParentOrgNumber });
        // For a parent path "A/B" and the name "C" this gives "A/B/C"; an organization whose
        // parent has no path gets just "C".
        var orgFullPath = parentOrgFullPath.IsNotNullAndWhiteSpace() ? $"{parentOrgFullPath}/{org.OrgName}" : org.OrgName;

        // An unchanged path skips the save and cache step but still runs the user and child steps,
        // so users who are out of step are repaired.
        if (orgFullPath != org.OrgFullPath)
        {
            _logger.LogInformation("更新组织全路径：{orgName}({orgNumber}): {OrgFullPath}", org.OrgName, org.OrgNumber, orgFullPath);

            org.ModifyTime = _time.Now;
            org.OrgFullPath = orgFullPath;
            if (org.ParentOrgNumber.IsNullOrWhiteSpace())
            {
                org.ParentOrgNumber = null;
            }

            // 更新组织的全路径
            await conn.UpdateAsync(org);

            // 更新组织缓存
            var cacheKey = OrganizationInfo.CacheKey(org.OrgNumber);
            // An entry that is not already cached is not created here.
            if (_orgcache.Exists(cacheKey))
            {
                var orgCache = org.FastMapTo<OrganizationInfo>();
                _orgcache.Set(cacheKey, orgCache);
            }
        }

        /*更新所有的受影响的用户的全路径*/
        var affectedUserIds = await conn.QueryAsync<string>(
            "select user_id from user_info where org_number=@OrgNumber and (org_full_path != @OrgFullPath or org_full_path is null)",
            new { org.OrgNumber, OrgFullPath = orgFullPath });
        
        // Picking only users whose path differs or is null means a rerun touches no user who is
        // already in step.
        if (affectedUserIds.Any())
        {
            // Users are stamped with org.ModifyTime, which is the current time only when the path
            // changed above; otherwise it is the organization's stored modify time.
            _logger.LogInformation("更新用户 {@Users} 组织全路径：{OrgFullPath}", affectedUserIds, orgFullPath);
            /*更新受影响的用户全路径*/
            await conn.ExecuteAsync(
                "update user_info set org_full_path=@OrgFullPath, org_name=@OrgName, modify_time=@Time where user_id=ANY(@UserIds)",
                new
                {
                    OrgName = org.OrgName,
                    Time = org.ModifyTime,
                    UserIds = affectedUserIds.ToArray(),
                    OrgFullPath = orgFullPath
                });
            /*更新受影响用户缓存*/
            foreach (var userId in affectedUserIds)
            {
                var key = UserInfo.CacheKey(userId);
                // Dropping the entry makes the next read of that user load the new path and name.
                _usercache.Remove(key);
            }


        }

        /*更新所有的子组织的全路径*/
        await UpdateChildOrgFullPathAsync(org);
    }

    /// <summary>
    /// 刷新子组织全路径
    /// </summary>
    /// <param name="org"></param>
    /// <returns></returns>
    private async Task UpdateChildOrgFullPathAsync(OrganizationInfoEntity org)
    {
        // The caller's connection stays open during this call, so the number of open connections
        // grows with the depth of the tree.
        using var conn = _db.GetConnection();

        var childOrgs = await conn.Where<OrganizationInfoEntity>(w => w.ParentOrgNumber == org.OrgNumber).QueryAsync();

        if (childOrgs.Any())
        {
            foreach (var cleanOrg in childOrgs)
            {
                // Each child recurses back into UpdateOrgFullPathAsync, so a whole subtree is
                // refreshed before the next sibling is handled.
                await UpdateOrgFullPathAsync(cleanOrg);
            }
        }
    }

    public async Task RefreshOrgFullPathAsync(string orgNumber)
    {
        using var conn = _db.GetConnection();

        // This refresh runs on every call, even when the org number matches nothing. The
        // commandTimeout is in seconds, so 1800 allows 30 minutes.
        await conn.ExecuteAsync("REFRESH MATERIALIZED VIEW CONCURRENTLY mvw_organization_levels", commandTimeout: 1800);

        if (orgNumber.IsNotNullAndWhiteSpace())
        {
            var org = await conn.GetAsync<OrganizationInfoEntity>(orgNumber);
            if (org != null)
            {
                await UpdateOrgFullPathAsync(org);
            }
        }
        else
        {
            // Roots are organizations with a null or empty parent number, and each root starts its
            // own walk down the tree.
            const string sql = @"select * from organization_info where parent_org_number isnull or parent_org_number = ''";
            var cleanOrgs = await conn.QueryAsync<OrganizationInfoEntity>(sql);
            foreach (var cleanOrg in cleanOrgs)
            {
                await UpdateOrgFullPathAsync(cleanOrg);
            }
        }
    }
}
