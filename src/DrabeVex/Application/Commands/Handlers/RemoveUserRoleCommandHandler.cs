/*
 * Takes one role away from a user, then records the change and notifies the user. The role must
 * exist, otherwise NotFoundException is thrown before anything else. After that, the user's record
 * is updated and the cached UserInfo is evicted. Two follow-up commands are then sent through
 * MediatR: a user log entry and a permission message to the affected user. When the user is
 * missing or lacks the role, nothing changes and success is still returned.
 */
using NorvoRix.Cache;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers
{
    public class RemoveUserRoleCommandHandler : IRequestHandler<RemoveUserRoleCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly INorvoRixCache<UserInfo> _cache;
        private readonly IIdentityService _identityService;
        private readonly ISender _sender;

        public RemoveUserRoleCommandHandler(IDbContext db, ISender sender, IIdentityService identityService, INorvoRixCache<UserInfo> cache)
        {
            _db = db;
            _sender = sender;
            _identityService = identityService;
            _cache = cache;
        }

        public async Task<CommandResult> Handle(RemoveUserRoleCommand request, CancellationToken cancellationToken)
        {
            using (var conn = _db.GetConnection())
            {
                var roleInfo = await conn.GetAsync<RoleInfo>(request.Role);
                if (roleInfo == null)
                    throw new NotFoundException($"{request.Role} 角色不存在");

                // The acting user's name appears in the message text, so it is loaded before the
                // role is removed.
                var currentUser = await _identityService.GetUserAsync(request.CurrentUserId);

                var userInfo = await _identityService.GetUserAsync(request.UserId);
                if (userInfo != null && userInfo.Roles.Contains(request.Role))
                {
                    var roles = userInfo.Roles.ToList();
                    // List.Remove drops only the first match, so a role listed twice in Roles
                    // would leave one copy behind.
                    roles.Remove(request.Role);
                    userInfo.Roles = roles.ToArray();
                    var userEntity = userInfo.FastMapTo<IUserInfo, UserInfoEntity>();
                    userEntity.Roles = userInfo.Roles;
                    
                    await conn.UpdateAsync(userEntity);
                    
                    var userCacheKey = UserInfo.CacheKey(request.UserId);
                    // The cache entry is removed rather than rewritten, after the database update
                    // has completed.
                    _cache.Remove(userCacheKey);
                    
                    // Both follow-up commands carry the whole request serialized as JSON, the log
                    // in Remark and the message in Data.
                    await _sender.Send(new CreateUserLogCommand()
                    {
                        Type = UserLogType.AdminUpdate,
                        UserId = request.CurrentUserId,
                        DataKey = request.UserId,
                        Desc = $"移除用户 {request.UserId} 的 {request.Role} 角色",
                        Remark = request.ToJson()
                    }, cancellationToken);
                    
                    await _sender.Send(new CreateUserMessageCommand()
                    {
                        CurrentUserId = request.CurrentUserId,
                        Title = "权限更新",
                        Content = $"『{currentUser.Name}』移除了您的『{roleInfo.Name}』权限",
                        UserIds = [request.UserId],
                        Type = MessageType.Permission,
                        Remark = "移除权限",
                        Data = request.ToJson()
                    }, cancellationToken);
                }
                
                return CommandResult.SuccessResult;
            }
        }
    }
}
