/*
 * Resolves user profiles by id. The built-in id is answered directly; any other id is read through
 * a UserInfo cache that falls back to a database lookup. The name and avatar helpers reuse that
 * lookup.
 */
using Dapper.Smoothie;
using NorvoRix.Cache;
using DrabeVex.Application;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Services;

public class IdentityService : IIdentityService
{
    private readonly IDbContext _db;
    private readonly INorvoRixCache<UserInfo> _userCache;

    public IdentityService(IDbContext db, INorvoRixCache<UserInfo> userCache)
    {
        _db = db;
        _userCache = userCache;
    }

    /// <summary>
    /// The id "drabevex" is answered with a fresh built-in admin user and never touches the cache or
    /// database.
    /// </summary>
    public async Task<IUserInfo?> GetUserAsync(string userId)
    {
        if (userId == "drabevex")
            return new UserInfo { UserId = "drabevex", Name = "系统", UserStatus = UserStatus.Normal, Roles = ["admin"] };
        // On a cache miss the factory queries for the first row with that UserId. No match yields
        // null, and the name and avatar helpers then return null too.
        var userInfo = await _userCache.GetOrAddAsync(UserInfo.CacheKey(userId),
            async () => await _db.GetConnection().Where<UserInfo>(w => w.UserId == userId).FirstOrDefaultAsync());

        return userInfo;
    }

    public async Task<string?> GetUserNameAsync(string userId)
    {
        return (await GetUserAsync(userId))?.Name;
    }

    public async Task<string?> GetUserAvatarAsync(string userId)
    {
        return (await GetUserAsync(userId))?.Avatar;
    }
}
