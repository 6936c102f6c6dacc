/*
 * Creates or updates one organization record from a sync command inside a database transaction,
 * matching on OrgNumber. A new record is mapped from the request, an existing one has the request
 * mapped onto it, and in both cases LatestSyncTime is stamped. Failures roll back, are logged and
 * come back as a failed CommandResult rather than an exception. The cached OrganizationInfo is
 * refreshed only after a commit, and only for updates whose entry is already cached.
 */
using NorvoRix.Cache;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using MediatR;
using Microsoft.Extensions.Logging;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers
{
    public class SyncOrganizationHandler : IRequestHandler<SyncOrganizationCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly ILogger<SyncOrganizationHandler> _logger;
        private readonly INorvoRixCache<OrganizationInfo> _cache;
        private readonly IDateTime _time;

        public SyncOrganizationHandler(IDbContext db, ILogger<SyncOrganizationHandler> logger, IDateTime time, INorvoRixCache<OrganizationInfo> cache)
        {
            _db = db;
            _logger = logger;
            _time = time;
            _cache = cache;
        }

        public async Task<CommandResult> Handle(SyncOrganizationCommand request, CancellationToken cancellationToken)
        {
            var isUpdate = false;
            
            // A blank parent number becomes null before mapping, so root organizations are stored
            // with a null ParentOrgNumber and the insert path treats them as roots.
            if (request.ParentOrgNumber.IsNullOrWhiteSpace())
                request.ParentOrgNumber = null;
            
            using (var conn = _db.GetConnection())
            {
                // The connection is opened explicitly because ADO.NET BeginTransaction requires an
                // open connection.
                conn.Open();
                using (var tran = conn.BeginTransaction())
                {
                    OrganizationInfoEntity orgInfo;
                    try
                    {
                        orgInfo = await conn.Where<OrganizationInfoEntity>(w => w.OrgNumber == request.OrgNumber)
                            .FirstOrDefaultAsync(tran);
                        if (orgInfo == null)
                        {
                            orgInfo = request.FastMapTo<SyncOrganizationCommand, OrganizationInfoEntity>();
                            orgInfo.LatestSyncTime = _time.Now;
                            // Only a root organization gets OrgFullPath set here, to its own name
                            // or an empty string; a child keeps whatever the mapping produced.
                            if (orgInfo.ParentOrgNumber.IsNullOrWhiteSpace())
                                orgInfo.OrgFullPath = orgInfo.OrgName ?? "";
                                
                            await conn.InsertAsync(orgInfo, tran);
                        }
                        else
                        {
                            request.MapTo(orgInfo);
                            orgInfo.LatestSyncTime = _time.Now;
                            await conn.UpdateAsync(orgInfo, tran);
                            isUpdate = true;
                        }
                        
                        tran.Commit();
                    }
                    catch (Exception e)
                    {
                        tran.Rollback();
                        _logger.LogError(e, "同步组织数据失败");
                        
                        return new CommandResult("同步组织数据失败");
                    }
                    
                    // 更新缓存
                    var cacheKey = OrganizationInfo.CacheKey(request.OrgNumber);
                    // Inserted organizations are not cached here, and an update with no cached
                    // entry leaves that key uncached.
                    if (isUpdate)
                    {
                        if (_cache.Exists(cacheKey))
                        {
                            var cacheValue = orgInfo.FastMapTo<OrganizationInfoEntity, OrganizationInfo>();
                            _cache.Set(cacheKey, cacheValue);
                        }
                    }

                    return CommandResult.SuccessResult;
                }
            }
        }
    }
}
