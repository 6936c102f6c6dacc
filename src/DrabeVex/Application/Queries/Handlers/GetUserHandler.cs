/*
 * Serves three user queries, for one user, several users and admin status, and all three read
 * users through one cached lookup. On a cache miss, a user row is loaded by primary key and stored
 * under the key from UserInfo.CacheKey. Admin status treats one hard-coded user id as admin
 * without a lookup. Any other user is admin only when their cached record says so.
 */
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Dapper.Smoothie;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Database.Application;
using NorvoRix.Cache;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetUserHandler : 
        IRequestHandler<GetUserQuery, UserInfo>,
        IRequestHandler<GetUsersQuery, IEnumerable<UserInfo>>,
        IRequestHandler<GetIsAdminQuery,bool>
    {
        private readonly IDbContext _db;
        /// <summary>
        /// This cache holds UserInfo records, keyed per user. Every read in this class goes through
        /// it.
        /// </summary>
        private readonly INorvoRixCache<UserInfo> _cache;
        public GetUserHandler(IDbContext db, INorvoRixCache<UserInfo> cache)
        {
            _db = db;
            _cache = cache;
        }

        public async Task<UserInfo> Handle(GetUserQuery request, CancellationToken cancellationToken)
        {
            
            var result = await GetUserInfoAsync(request.UserId);
            return result;
        }


        /// <summary>
        /// 缓存用户表
        /// </summary>
        /// <param name="userId">用户ID</param>
        private Task<UserInfo> GetUserInfoAsync(string userId)
        {
            // The factory runs only when the key is missing, so repeated calls for the same user
            // hit the database at most once while the entry stays cached.
            return _cache.GetOrAddAsync(UserInfo.CacheKey(userId), async () =>
             {
                 var result = await _db.GetConnection().GetAsync<UserInfo>(userId);
                 return result;
             });
        }


        /// <summary>
        /// 是否是管理员
        /// </summary>
        public async Task<bool> Handle(GetIsAdminQuery request, CancellationToken cancellationToken)
        {
            // The hard-coded id is checked first and skips both the cache and the database.
            var isAdmin = request?.UserId == "drabevex";
            if (!isAdmin)
            {
                var userInfo = await GetUserInfoAsync(request.UserId);
                // A user that does not exist yields false rather than an exception.
                isAdmin = userInfo?.IsAdmin()??false;
            }
            return isAdmin;
        }

        public async Task<IEnumerable<UserInfo>> Handle(GetUsersQuery request, CancellationToken cancellationToken)
        {
            List<UserInfo> userList = new();
            // Users are fetched one at a time, in request order. Ids with no user row are skipped,
            // and a repeated id adds that user again.
            if (request.UserIds.Any())
            {
                foreach (var userId in request.UserIds)
                {
                    var userInfo = await GetUserInfoAsync(userId);
                    if (userInfo != null)
                    {
                        userList.Add(userInfo);
                    }
                }
            }

            return userList;
        }
    }
}
