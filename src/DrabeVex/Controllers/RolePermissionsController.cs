/*
 * Returns every role_permission row ordered by role by sending a raw SqlQuery through Mediator.
 */
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// 角色权限模块
/// </summary>
[OpenApiTag("角色权限模块")]
[Authorize]
public class RolePermissionsController : ApiController
{
    /// <summary>
    /// 搜索角色权限
    /// </summary>
    [HttpGet("/api/role-permissions")]
    [OpenApiOperation("获取所有角色权限", "获取所有角色权限根据role排序")]
    [SwaggerResponse(typeof(IEnumerable<RolePermission>))]
    public async Task<object> GetAllAsync()
    {
        // The action returns object, so the body's shape is whatever the SqlQuery handler
        // produces; SwaggerResponse only documents it as RolePermission rows.
        return await Mediator.Send(new SqlQuery("select * from role_permission order by role", null, false));
    } 
}
