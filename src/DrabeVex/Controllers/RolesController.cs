/*
 * Serves read-only role data under /api/roles to any authenticated caller. Each action builds a
 * SqlQuery with literal SQL against the role_info or role_permission table, sends it through the
 * Mediator inherited from ApiController, and returns the result untyped as object. The
 * SwaggerResponse attributes only describe the response shape for the generated API docs.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;


namespace DrabeVex.Controllers;


[NSwag.Annotations.OpenApiTag("角色模块")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class RolesController : ApiController
{
    /// <summary>
    /// 获取所有角色
    /// </summary>
    [Microsoft.AspNetCore.Mvc.HttpGet("/api/roles"),
     OpenApiOperation("获取所有角色信息", "获取所有角色信息根据rank排序")]
    [NSwag.Annotations.SwaggerResponse(typeof(IEnumerable<RoleInfo>))]
    public async Task<object> GetAllAsync()
    {
        // The rows come back ordered by the rank column, so clients get roles in rank order
        // without sorting them again.
        var result = await Mediator.Send(new SqlQuery("select * from role_info order by rank"));

        return result;
    }

    /// <summary>
    /// 获取指定角色信息
    /// </summary>
    [HttpGet("/api/roles/{key}"),
     OpenApiOperation("获取指定key角色信息", "获取指定key角色信息")]
    [SwaggerResponse(typeof(RoleInfo))]
    public async Task<object> GetAsync(string key)
    {
        // The route key is passed in the anonymous object and bound to @key instead of being
        // pasted into the SQL text. The first flag is set here, matching the single RoleInfo that
        // the response attribute declares.
        var sqlQuery = new SqlQuery("select * from role_info where key=@key", new { key }, first: true);

        var result = await Mediator.Send(sqlQuery);

        return result;
    }


    /// <summary>
    /// 指定角色权限
    /// </summary>
    [HttpGet("/api/roles/{key}/permissions"),
     OpenApiOperation("获取指定role角色权限列表", "获取指定role角色权限列表")]
    [SwaggerResponse(typeof(IEnumerable<RolePermission>))]
    public async Task<object> GetPermissionsAsync(string key)
    {
        // Here the route key is matched against the role column of role_permission, not a key
        // column. No first flag is set, so this is the list form declared as
        // IEnumerable<RolePermission>.
        var sqlQuery = new SqlQuery("select * from role_permission where role=@key", new { key });

        var result = await Mediator.Send(sqlQuery);

        return result;
    }

    /// <summary>
    /// 指定角色的人员类型权限信息
    /// </summary>
    [HttpGet("/api/roles/{key}/permissions/{kind:int}"),
     OpenApiOperation("获取指定role和指定kind的角色权限", "获取指定role和指定kind的角色权限")]
    [SwaggerResponse(typeof(IEnumerable<RolePermission>))]
    public async Task<object> GetKindPermissionAsync(string key, int kind)
    {
        // The :int route constraint means a non-numeric kind never reaches this action. Both key
        // and kind are bound as parameters.
        var sqlQuery = new SqlQuery("select * from role_permission where role=@key and kind=@kind",
                                    new { key, kind },
                                    first: true
        );

        var result = await Mediator.Send(sqlQuery);

        return result;
    }
}
