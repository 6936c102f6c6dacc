/*
 * Exposes user management endpoints. Most actions bind a command or query from the body, route or
 * query string and forward it through the inherited Mediator unchanged. Two exceptions skip the
 * Mediator: user lookups call IIdentityService directly, and the resign reminder publishes an
 * event on IEventBus. The class-level Authorize requires any signed-in user. Role changes, batch
 * resign and batch disable, and the resign reminder also require the admin role.
 */
using DrabeVex.Application;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using DrabeVex.Events;
using DrabeVex.Application.Interfaces;
using DrabeVex.Services;
using DrabeVex.Models;
using DrabeVex.Security;
using DrabeVex.Plugins;

namespace DrabeVex.Controllers;

[OpenApiTag("用户模块")]
[Authorize]
public class UsersController : ApiController
{
    /// <summary>
    /// Used only by the two single-user lookup actions.
    /// </summary>
    private readonly IIdentityService _identityService;
    /// <summary>
    /// Supplies the id for the current-user endpoint.
    /// </summary>
    private readonly ICurrentUserService _currentUserService;

    public UsersController(IIdentityService identityService, ICurrentUserService currentUserService)
    {
        _identityService = identityService;
        _currentUserService = currentUserService;
    }


    /// <summary>
    /// This sync route sits under /x-api, not /api, and returns the CommandResult produced by the
    /// handler.
    /// </summary>
    [HttpPost("/x-api/users"), OpenApiOperation("同步用户数据", "同步用户数据")]
    public async Task<CommandResult> SyncUserAsync([FromBody] SyncUserCommand cmd)
    {
        var returnValue = await Mediator.Send(cmd);

        return returnValue;
    }

    [HttpPost("/api/users"), OpenApiOperation("新增用户数据", "新增用户数据")]
    public async Task AddUserAsync([FromBody] AddUserCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    [HttpPut("/api/users"), OpenApiOperation("更新用户数据", "更新用户数据")]
    public async Task UpdateUserAsync([FromBody] UpdateUserCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// The whole command is bound from the route, so its fields are filled from route values such
    /// as userId.
    /// </summary>
    [HttpPost("/api/users/sync/status/{userId}"), OpenApiOperation("同步某个用户信息缓存", "同步用户信息")]
    public async Task<CommandResult> SyncUserStatusAsync([FromRoute] RefreshUserCacheCommand cmd)
    {
        var returnValue = await Mediator.Send(cmd);

        return returnValue;
    }

    [HttpPost("/api/users/notify-resign/{userId}"),
     Authorize(Roles = "admin"),
     OpenApiOperation("发送离职提醒", "发送离职提醒")]
    public async Task<IActionResult> SendResignNotify(
        [FromRoute] string userId,
        [FromServices] IEventBus bus)
    {
        // The bus comes from [FromServices] for this action only. The response is "done" as soon
        // as PublishAsync completes, and it does not report anything about how the event is
        // handled.
        await bus.PublishAsync(new UserResignedEvent { UserId = userId });
        return Ok("done");
    }

    /// <summary>
    /// 用户列表
    /// </summary>
    [HttpGet("/api/users"),
     OpenApiOperation("用户列表", "用户列表")]
    public async Task<IEnumerable<IUserInfo>> GetAllAsync([FromQuery] GetAllUsersQuery query)
    {
        var result = await Mediator.Send(query);

        return result;
    }

    /// <summary>
    /// 用户列表总数
    /// </summary>
    [HttpGet("/api/users-count"),
     OpenApiOperation("用户列表总数", "用户列表总数")]
    public async Task<int> GetAllAsync([FromQuery] GetAllUsersCountQuery query)
    {
        var count = await Mediator.Send(query);

        return count;
    }

    [HttpGet("/api/users/{userId}"),
     OpenApiOperation("用户详情", "用户详情")]
    public async Task<IUserInfo> GetAsync(string userId)
    {
        var returnValue = await _identityService.GetUserAsync(userId);

        return returnValue;
    }

    [HttpGet("/api/users/current"),
     OpenApiOperation("当前用户", "当前用户")]
    public async Task<IUserInfo> GetCurrentUserAsync()
    {
        // Same lookup as GetAsync, but the id is taken from the current user instead of the route,
        // so the endpoint takes no input.
        var returnValue = await _identityService.GetUserAsync(_currentUserService.UserId);

        return returnValue;
    }

    [HttpPut("/api/users/update-avatar"),
     OpenApiOperation("更新用户头像", "更新用户头像")]
    public async Task UpdateUserAvatarAsync(UpdateUserAvatarCommand cmd)
    {   //NOTE: 修改头像，只能修改自己的头像
        // Any CurrentUserId bound from the request is overwritten before the command is sent.
        cmd.CurrentUserId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    #region 角色相关

    [HttpPost("/api/users/{userId}/roles"),
     Authorize(Roles = "admin"),
     OpenApiOperation("添加角色", "添加角色")]
    public async Task<CommandResult> AddUserRoleAsync(AddUserRoleCommand cmd)
    {
        var result = await Mediator.Send(cmd);

        return result;
    }

    [HttpDelete("/api/users/{userId}/roles/{role}"),
     OpenApiOperation("删除角色", "删除角色"),
     Authorize(Roles = "admin")]
    public async Task<CommandResult> RemoveUserRoleAsync([OpenApiIgnore] [FromRoute] RemoveUserRoleCommand cmd)
    {
        var result = await Mediator.Send(cmd);

        return result;
    }

    #endregion


    [HttpGet("/api/users/organizations/users"),
     OpenApiOperation("获取组织下人员列表", "获取组织下人员列表")]
    public async Task<object> GetOrganizationUserList([FromQuery] GetOrganizationUsersQuery cmd)
    {
        var data = await Mediator.Send(cmd);

        return data;
    }

    [HttpGet("/api/users/organizations/users-count"),
     OpenApiOperation("获取组织下人员数量", "获取组织下人员数量")]
    public async Task<int> GetOrganizationUserCount([FromQuery] GetOrganizationUsersCountQuery cmd)
    {
        var data = await Mediator.Send(cmd);

        return data;
    }

    [HttpGet("/api/users/permission/{kind}/{value}"),
     OpenApiOperation("获取某个权限值的人员列表", "获取某个权限值的人员列表")]
    public Task<PermissionUsersResult> GetPermissionUsersAsync([FromRoute] PermissionKind kind, [FromRoute] int value,
                                                          [FromQuery] int limit, [FromQuery] int page)
    {
        // Kind is bound from the route as a PermissionKind and value as an int. If limit or page
        // is missing from the query string, it arrives as 0, and the handler receives it as 0.
        return Mediator.Send(new GetPermissionUsersQuery
        {
            Kind = kind,
            Value = value,
            Limit = limit,
            Page = page
        });
    }

    [HttpPost("/api/users/resign-users"),
     OpenApiOperation("批量设置离职用户", "批量设置离职用户"),
     Authorize(Roles = "admin")]
    public async Task<IActionResult> ResignUsers([FromBody] ResignUsersCommand cmd)
    {
        await Mediator.Send(cmd);

        return Ok();
    }

    [HttpPut("/api/users/disable-users"),
     OpenApiOperation("批量禁用用户", "批量禁用用户"),
     Authorize(Roles = "admin")]
    public async Task<IActionResult> DisabledUsers([FromBody] DisabledUsersCommand cmd)
    {
        await Mediator.Send(cmd);

        return Ok();
    }

    [HttpGet("/api/users/check-add"),
     OpenApiOperation("检查用户是否可以添加", "检查用户是否可以添加"),
     Authorize]
    public async Task<IActionResult> CheckAddUser([FromQuery] int? addCount)
    {
        // When addCount is absent, the check is for one user. For example, ?addCount=5 asks
        // whether five users can be added.
        var result = await Mediator.Send(new CheckAddUserCountCommand
        {
            AddUserCount = addCount ?? 1
        });

        return Ok(result);
    }
}
