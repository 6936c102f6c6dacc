/*
 * Handles organization add, update and upsert commands with one shared upsert routine. It also
 * takes full-path refresh requests from a command and from a RefreshOrgFullPathEvent. Each refresh
 * path only sends a RefreshOrgFullPathMessage carrying the OrgNumber to the
 * RefreshOrgFullPathActor, so the path is rebuilt asynchronously. The upsert inserts or updates
 * the organization in a transaction, refreshes an existing cache entry after an update, and then
 * queues the same actor refresh. Its errors are rolled back and logged but not rethrown.
 */
using NorvoRix.Actors;
using NorvoRix.Cache;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using EasyNetQ.AutoSubscribe;
using DrabeVex.Actors;
using DrabeVex.Application.Mappings;

namespace DrabeVex.Application.Commands.Handlers
{
    public class UpsertOrgHandler : IRequestHandler<UpsertOrgCommand>,
                                    IRequestHandler<AddOrgCommand>,
                                    IRequestHandler<UpdateOrgCommand>,
                                    IRequestHandler<SyncOrgFullPathCommand>,
                                    IEventConsumer<RefreshOrgFullPathEvent>,
                                    IConsumeAsync<RefreshOrgFullPathEvent>
    {
        private readonly IDbContext _db;
        private readonly ILogger<UpsertOrgHandler> _logger;
        private readonly INorvoRixActorService _actorService;
        private readonly INorvoRixCache<OrganizationInfo> _orgcache;
        private readonly IDateTime _time;

        public UpsertOrgHandler(IDbContext db,
            ILogger<UpsertOrgHandler> logger,
            IDateTime time,
            INorvoRixActorService actor,
            INorvoRixCache<OrganizationInfo> orgcache)
        {
            _db = db;
            _logger = logger;
            _time = time;
            _actorService = actor;
            _orgcache = orgcache;
        }

        /// <summary>
        /// This returns as soon as the message is queued and does not wait for the refresh to
        /// finish.
        /// </summary>
        public Task ConsumeAsync(RefreshOrgFullPathEvent message, CancellationToken cancellationToken = default)
        {
            _actorService.Send<RefreshOrgFullPathActor>(new RefreshOrgFullPathMessage { OrgNumber = message.OrgNumber });

            return Task.CompletedTask;
        }

        public async Task UpsertOrgAsync(UpsertOrgModel request)
        {
            // An empty or whitespace parent number is stored as null.
            if (request.ParentOrgNumber.IsNullOrWhiteSpace())
                request.ParentOrgNumber = null;
            
            using var conn = _db.GetConnection("Default");
            conn.Open();
            using var tran = conn.BeginTransaction();
            try
            {
                bool isUpdate = false;
                var orgInfo = await conn.Where<OrganizationInfoEntity>(w => w.OrgNumber == request.OrgNumber)
                    .FirstOrDefaultAsync(tran);
                if (orgInfo == null)
                {
                    orgInfo = request.FastMapTo<OrganizationInfoEntity>();
                    orgInfo.LatestSyncTime = _time.Now;
                    // A new root organization's full path is just its name, or "" when the name is
                    // null; for example, "HQ" with no parent gets the path "HQ". A child keeps
                    // whatever path was mapped until the actor refresh runs.
                    if (orgInfo.ParentOrgNumber.IsNullOrWhiteSpace())
                        orgInfo.OrgFullPath = orgInfo.OrgName ?? "";

                    await conn.InsertAsync<OrganizationInfoEntity>(orgInfo, tran);
                }
                else
                {
                    isUpdate = true;
                    // The stored Type is copied onto the request so that MapTo keeps it; an upsert
                    // never changes the type.
                    request.Type = orgInfo.Type;
                    request.MapTo(orgInfo);
                    // Updates stamp ModifyTime, while inserts stamp LatestSyncTime.
                    orgInfo.ModifyTime = _time.Now;
                    await conn.UpdateAsync<OrganizationInfoEntity>(orgInfo, tran);
                }

                tran.Commit();

                var cacheKey = OrganizationInfo.CacheKey(request.OrgNumber);
                // The cache is refreshed only on update and only when the key already exists;
                // inserts never add a cache entry.
                if (isUpdate && _orgcache.Exists(cacheKey))
                {
                    var orgInfo2 = orgInfo.FastMapTo<OrganizationInfo>();
                    _orgcache.Set(cacheKey, orgInfo2);
                }

                // The refresh is queued for both inserts and updates, after the commit.
                _actorService.Send<RefreshOrgFullPathActor>(new RefreshOrgFullPathMessage { OrgNumber = request.OrgNumber });
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the Handle methods complete normally and callers
                // cannot see that the upsert failed.
                tran.Rollback();
                _logger.LogError(ex, "同步组织数据失败");
                return;
            }
        }

        /// <summary>
        /// Nothing is read or written here; only the actor message is sent.
        /// </summary>
        public Task Handle(SyncOrgFullPathCommand request, CancellationToken cancellationToken)
        {
            _actorService.Send<RefreshOrgFullPathActor>(new RefreshOrgFullPathMessage { OrgNumber = request.OrgNumber });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Add behaves exactly like upsert, so an OrgNumber that already exists is updated rather
        /// than rejected.
        /// </summary>
        public async Task Handle(AddOrgCommand request, CancellationToken cancellationToken)
        {
            await UpsertOrgAsync(request);
        }

        public async Task Handle(UpdateOrgCommand request, CancellationToken cancellationToken)
        {
            await UpsertOrgAsync(request);
        }

        public async Task Handle(UpsertOrgCommand request, CancellationToken cancellationToken)
        {
            await UpsertOrgAsync(request);
        }
    }
}
