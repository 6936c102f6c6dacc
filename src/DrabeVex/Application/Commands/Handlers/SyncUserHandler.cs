/*
 * Saves a user from a sync command and then tells the rest of the system about it. Before any
 * database work, a user arriving with Normal status must pass a user-count limit check sent
 * through the mediator, and the request's org name and full path are replaced by the stored
 * organization's values. The handler then inserts or updates the user in a transaction. After the
 * commit it publishes events, refreshes an existing cache entry and pushes a server-sent message
 * to the client. Errors before the commit roll back and return a failure result; errors after the
 * commit are only logged, and the handler still reports success.
 */
using NorvoRix.Cache;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using DrabeVex.Repositories;
using DrabeVex.SSE;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Application.Mappings;

namespace DrabeVex.Application.Commands.Handlers
{
    public class SyncUserHandler : IRequestHandler<SyncUserCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly ILogger<SyncUserHandler> _logger;
        private readonly INorvoRixCache<UserInfo> _userCache;
        private readonly IEventBus _bus;
        private readonly IDateTime _time;
        private readonly ISSEService _sse;
        private readonly ISender _sender;
        private readonly IConfiguration _config;

        public SyncUserHandler(IDbContext db,
            ISender sender,
            IEventBus bus,
            ISSEService sse,
            IConfiguration config,
            ILogger<SyncUserHandler> logger,
            INorvoRixCache<UserInfo> userCache,
            IDateTime time)
        {
            _db = db;
            _bus = bus;
            _config = config;
            _logger = logger;
            _userCache = userCache;
            _time = time;
            _sse = sse;
            _sender = sender;
        }

        public async Task<CommandResult> Handle(SyncUserCommand request, CancellationToken cancellationToken)
        {
            if (request.UserStatus == UserStatus.Normal)
            {
                // Only an incoming Normal status is counted against the limit, and it is counted
                // as one added user even when the stored user is already Normal; Disabled syncs
                // skip the check.
                var isOk = await CheckUserLimitAsync(addUserCount: 1);

                if (!isOk)
                    return new CommandResult("用户数量已达上限");
            }

            //覆盖租户下对应的orgname
            await OverrideUserOrgNameAsync(request);

            // The connection and transaction are disposed when the method ends, on every return
            // path.
            using var conn = _db.GetConnection("Default");
            conn.Open();
            using var tran = conn.BeginTransaction();
            // Declared outside the try so that the cache step after the catch blocks can map it.
            UserInfoEntity user = null;
            // isCommitted decides which catch block runs; isCached is set only on the update path.
            bool isCached = false, isCommitted = false;
            try
            {
                // The lookup runs inside the transaction, so the read and the insert or update
                // share one unit of work.
                user = await conn.Where<UserInfoEntity>(w => w.UserId == request.UserId)
                    .FirstOrDefaultAsync(tran);
                var resignedChange = false;
                if (user == null)
                {
                    // A new user takes every mapped field from the command, including its Roles
                    // and Avatar.
                    user = request.FastMapTo<UserInfoEntity>();
                    user.LatestSyncTime = _time.Now;
                    user.EmailId = DrabeVex.DependencyInjection.GetEmailUserId(_config, user.Email);

                    await conn.InsertAsync<UserInfoEntity>(user, tran);
                }
                else
                {
                    // Worked out before MapTo overwrites user.UserStatus. It is true only when the
                    // stored record is Normal and the incoming status is Disabled.
                    resignedChange = request.UserStatus == UserStatus.Disabled
                       && user.UserStatus == UserStatus.Normal;
                    // Stored roles are copied onto the request so that MapTo writes them back
                    // unchanged; a sync never changes roles.
                    request.Roles = user.Roles;
                    // A blank incoming avatar keeps the stored one instead of clearing it.
                    if (request.Avatar.IsNullOrWhiteSpace())
                        request.Avatar = user.Avatar;
                    request.MapTo(user);
                    user.LatestSyncTime = _time.Now;
                    user.EmailId = DrabeVex.DependencyInjection.GetEmailUserId(_config, user.Email);

                    await conn.UpdateAsync<UserInfoEntity>(user, tran);

                    // Inserts leave this false, so a new user never writes to the cache.
                    isCached = true;
                }

                // The commit happens before any event goes out, so subscribers only hear about a
                // user that is saved.
                tran.Commit();
                isCommitted = true;

                // The resigned event goes out before the synced event.
                if (resignedChange)
                    await SendUserResignedNotify(request.UserId);

                await _bus.PublishAsync(new UserInfoSyncedEvent { User = user }, cancellationToken);
            }
            catch(Exception ex) when (!isCommitted)
            {
                tran.Rollback();
                _logger.LogError(ex, "同步用户数据失败");
                return new CommandResult("同步用户数据失败");
            }
            catch(Exception ex)
            {
                // The transaction is committed: the user is saved, and only the events did not go
                // out.
                _logger.LogError(ex, "同步用户事件发布失败");
            }

            // This step runs after a successful commit even if publishing failed. It only replaces
            // an entry that already exists, so the cache gains no new keys here.
            var cacheKey = UserInfo.CacheKey(request.UserId);
            //更新缓存
            if (isCached && _userCache.Exists(cacheKey))
            {
                var userInfo = user.FastMapTo<UserInfo>();
                _userCache.Set(cacheKey, userInfo);
            }

            //通知客户端
            await _sse.SendUserAsync(request.UserId, "user", "info changed");

            return CommandResult.SuccessResult;
        }

        private async Task OverrideUserOrgNameAsync(SyncUserCommand user)
        {
             //覆盖租户下对应的orgname
            var org = await _db.GetConnection("Default").GetAsync<OrganizationInfo>(user.OrgNumber);

            if (org is not null)
            {
                user.OrgName = org.OrgName;
                user.OrgFullPath = org.OrgFullPath;
            }
        }

        /// <summary>
        /// 检查预激活用户数
        /// </summary>
        /// <param name="addUserCount"></param>
        /// <returns></returns>
        private async Task<bool> CheckUserLimitAsync(int addUserCount)
        {
            //同步入职用户检测系统最大支持数量
            var user = await _sender.Send(new CheckAddUserCountCommand { AddUserCount = addUserCount });

            // True means the count check allows one more user.
            return user.IsOk;
        }

        /// <summary>
        /// 发送用户离职通知
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task SendUserResignedNotify(string userId)
        {
            // No cancellation token is passed, so this publish cannot be cancelled by the caller.
            await _bus.PublishAsync(new UserResignedEvent { UserId = userId });
        }

    }
}
