/*
 * Reloads one user's record from the database and overwrites that user's cache entry with a
 * freshly mapped UserInfo. The result is always success, including when no user row matches the
 * id.
 */
using NorvoRix.Cache;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class RefreshUserCacheHandler : IRequestHandler<RefreshUserCacheCommand, CommandResult>
{
    private readonly IDbContext _db;
    private readonly INorvoRixCache<UserInfo> _userCache;

    public RefreshUserCacheHandler(IDbContext db,  INorvoRixCache<UserInfo> userCache)
    {
        _db = db;
        _userCache = userCache;
    }

    public async Task<CommandResult> Handle(RefreshUserCacheCommand request, CancellationToken cancellationToken)
    {
        using (var conn = _db.GetConnection())
        {
            var userEntity = await conn.Where<UserInfoEntity>(w => w.UserId == request.UserId).FirstOrDefaultAsync();
            if (userEntity != null)
            {
                var cacheKey = UserInfo.CacheKey(request.UserId);
                // Only an existing entry is refreshed. When the key is absent nothing is written,
                // so this handler never adds a user to the cache.
                if (_userCache.Exists(cacheKey))
                {
                    var info = userEntity.FastMapTo<UserInfoEntity, UserInfo>();
                    _userCache.Set(cacheKey, info);
                }
            }

            return CommandResult.SuccessResult;
        }
    }
}
