/*
 * Adds a role to a user and then runs the follow-up work. The role must exist as a RoleInfo. The
 * user's roles array in user_info is appended, the cached UserInfo entry is dropped, an
 * admin-update log is sent, and a message is sent to the user. When the role is admin, the new
 * admin's contact details are written as the ConnectAdmin page content if that page has no content
 * yet.
 */
using MediatR;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Domain;
using DrabeVex.Application.Queries;
using DrabeVex.Application;
using DrabeVex.Application.Exceptions;
using NorvoRix.Cache;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Handlers
{
    public class AddUserRoleCommandHandler : IRequestHandler<AddUserRoleCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly INorvoRixCache<UserInfo> _cache;
        private readonly IIdentityService _identityService;
        private readonly ISender _sender;
        public AddUserRoleCommandHandler(IDbContext db, 
            ISender sender,
             IIdentityService identityService,
             INorvoRixCache<UserInfo> cache)
        {
            _db = db;
            _sender = sender;
            _identityService = identityService;
            _cache = cache;
        }
        public async Task<CommandResult> Handle(AddUserRoleCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection("Default");
            
                var role = await conn.GetAsync<RoleInfo>(request.Role);
                // An unknown role aborts with NotFoundException before anything is changed.
                if (role == default)
                    throw new NotFoundException($"{request.Role} 角色不存在");
                var currentUser = await _identityService.GetUserAsync(request.CurrentUserId);
                var user = await _identityService.GetUserAsync(request.UserId);
                // A missing user, or one who already holds the role, makes the call a no-op that
                // still returns success. This keeps repeated requests from appending a duplicate
                // role.
                if (user != default && !user.Roles.Contains(request.Role))
                {
                    var roles = user.Roles.ToList();
                    roles.Add(request.Role);
                    user.Roles = roles.ToArray();
                    // array_append adds the role in SQL. The in-memory Roles change above only
                    // affects the user object later passed to SyncContactAdminInfoAsync.
                    await conn.ExecuteAsync("update user_info set roles=array_append(roles,@role) where user_id=@userId", new { userId = request.UserId, role = request.Role });
                    var cacheKey = UserInfo.CacheKey(request.UserId);
                    // Removing the cache entry makes the next lookup reload the user with the new
                    // role instead of serving the old role list.
                    _cache.Remove(cacheKey);
                    await _sender.Send(new CreateUserLogCommand
                    {
                        Type = UserLogType.AdminUpdate,
                        UserId = request.CurrentUserId,
                        DataKey = request.UserId,
                        Desc = $"为用户 {request.UserId} 添加 {request.Role} 角色",
                        Remark = request.ToJson()
                    }, cancellationToken);
                    // The notification is skipped when the acting user id equals this literal.
                    // Otherwise currentUser.Name is read for the message text.
                    if (request.CurrentUserId != "drabevex")
                    {
                        await _sender.Send( new CreateUserMessageCommand
                        {
                            CurrentUserId = request.CurrentUserId,
                            Title = "权限更新",
                            Content = $"『{currentUser.Name}』为您添加的『{role.Name}』权限已生效",
                            UserIds = new[] { request.UserId },
                            Type = MessageType.Permission,
                            Remark = "新增权限",
                            Data = request.ToJson()
                        }, cancellationToken);
                    }
                    if (request.Role == "admin")
                    {
                        await SyncContactAdminInfoAsync(user);
                    }
                }

                return CommandResult.SuccessResult;
           
        }

        /// <summary>
        /// Seeds the ConnectAdmin page with an HTML list of the user's name, organization path,
        /// mobile and email, wrapped as {"html": ...} JSON and cast to jsonb. Existing content is
        /// left as is, so later admins do not replace it.
        /// </summary>
        private async Task SyncContactAdminInfoAsync(IUserInfo userInfo)
        {
            using var conn = _db.GetConnection("Default");
            
                // The query result is used only to test for existing entries under the
                // ConnectAdmin key.
                var infos = await _sender.Send(new GetPageInfosQuery { Key = "ConnectAdmin" });
                if (!infos.Any())
                {
                    var customHtml = $"<ul><li class=\"tinymce-item\"><i class=\"lean-icon user-3-line m-r\"></i>姓名：{userInfo.Name}</li><li class=\"tinymce-item\"><i class=\"lean-icon organization-chart m-r\"></i>所在部门：{userInfo.OrgFullPath}</li><li class=\"tinymce-item\"><i class=\"lean-icon phone-line m-r\"></i>电话：{userInfo.Mobile}</li><li class=\"tinymce-item\"><i class=\"lean-icon mail-open-line m-r\"></i>邮箱：{userInfo.Email}</li></ul>";
                    var content = new { html = customHtml }.ToJson();
                    await conn.ExecuteAsync(
                        $"insert into page_content_info(key, data, created_by, created_on) values(@Key, @Content::jsonb, @UserId, now())",
                        new { Key = "ConnectAdmin", UserId = userInfo.UserId, Content = content });
                }
           
        }
    }
}
