/*
 * Describes permission kinds by reflection and forwards reads and changes of user permissions to
 * Mediator. GetOptions takes the types that GetPermissionTypes returns, picks the first one that
 * IsPermissionTypeWith matches to the requested kind, and turns that enum's members into
 * name/value options. GetAllOptions repeats this for each kind in Constants.PemissionKindSets. The
 * reflection scan runs again on every call.
 */
using System.Reflection;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Models;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using DrabeVex.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// 权限模块
/// </summary>
[OpenApiTag("权限模块")]
[Authorize]
public class PermissionOptionsController : ApiController
{
    
    /// <summary>
    /// 获取指定权限的定义详情
    /// </summary>
    /// <param name="kind">权限类型</param>
    [OpenApiOperation("获取指定权限详情", "获取指定权限详情")]
    [HttpGet("/api/permission-options/{kind}")]
    public PermissionItem GetOptions(PermissionKind kind)
    {
        var result = new PermissionItem()
        {
            Kind = kind
        };
        var allPermissionTypes = GetPermissionTypes();
        Type? targetPermissionType = null;
        
        foreach (var permissionType in allPermissionTypes)
        {
            // Each candidate type reports whether it belongs to this kind and, if so, a display
            // name; the break keeps the first match, so later types tagged with the same kind are
            // ignored.
            var (pass, name) = permissionType.IsPermissionTypeWith(kind);
            if (pass)
            {
                targetPermissionType = permissionType;
                result.Name = name;
                break;
            }
        }

        // When no type matches, the item keeps only its Kind, with Name unset and no options
        // added.
        if (targetPermissionType != null)
        {
            // Enum.GetValues requires targetPermissionType to be an enum and throws
            // ArgumentException otherwise.
            foreach (var permissionVale in Enum.GetValues(targetPermissionType))
            {
                // The member's static field is looked up by its ToString name so that attributes
                // declared on it can be read.
                var field = permissionVale.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                    .First(c => c.Name == permissionVale.ToString());
                var permissionDisplayAttribute = field.GetCustomAttribute<PermissionDisplayAttribute>();
                // The option name falls back to the field name when no PermissionDisplayAttribute
                // is present. The (int) unboxing succeeds only for int-backed enums; any other
                // underlying type throws InvalidCastException.
                result.Options.Add(new PermissionOptionItem()
                {
                    Name = permissionDisplayAttribute?.Name ?? field.Name,
                    Value = (int)permissionVale,
                });
            }    
        }

        return result;
    }

    /// <summary>
    /// 获取所有的权限定义详情
    /// </summary>
    [OpenApiOperation("获取所有权限详情", "获取所有权限详情")]
    [HttpGet("/api/permission-options")]
    public IEnumerable<PermissionItem> GetAllOptions()
    {
        var result = new List<PermissionItem>();
        // Results follow the order of the kind set, one entry per kind.
        foreach (var kind in Constants.PemissionKindSets)
        {
            result.Add(GetOptions(kind));
        }
        
        return result;
    }

    /// <summary>
    /// 获取当前用户所拥有的所有权限列表
    /// </summary>
    [OpenApiOperation("获取当前用户所有权限", "获取当前用户所有权限")]
    [HttpGet("/api/users/current/permissions")]
    public async Task<IEnumerable<PermissionModel>> GetCurrentUserAsync([FromServices] ICurrentUserService currentUserService)
    {

        // The user id comes from the injected ICurrentUserService, not the route, so this always
        // answers for the caller.
        return await Mediator.Send(new GetUserPermissionsQuery()
        {
            UserId = currentUserService.UserId
        });
    }
       
    /// <summary>
    /// 获取指定用户所拥有的所有权限列表
    /// </summary>
    [OpenApiOperation("获取指定用户所有权限", "获取指定用户所有权限")]
    [HttpGet("/api/users/{userId}/permissions")]
    public Task<IEnumerable<PermissionModel>> GetPermissionsAsync([FromRoute]GetUserPermissionsQuery query)
    {
        // With [FromRoute], only query properties whose names match route values such as userId
        // are filled.
        return Mediator.Send(query);
    }

    private static IEnumerable<Type> GetPermissionTypes()
    {
        var asm = AssemblyHelper.GetAssemblyByName("DrabeVex");
        foreach (var type in asm.GetTypes())
        {
            // Passing true also counts PermissionKindAttribute inherited from base types; types
            // are yielded lazily as they are found.
            if(type.GetCustomAttributes(typeof(PermissionKindAttribute), true).Length>0)
                yield return  type;
        }
    }

    /// <summary>
    /// 修改用户所拥有的所有权限列表
    /// </summary>
    [OpenApiOperation("更新用户所有权限", "更新用户所有权限")]
    [HttpPut("/api/users/{userId}/permissions")]
    public Task<CommandResult> UpdateUserPermissionsAsync([FromBody]UpdateUserPermissionsCommand cmd)
    {
        return Mediator.Send(cmd);
    }
    
    /// <summary>
    /// 添加指定用户的指定权限
    /// </summary>
    [OpenApiOperation("添加用户指定权限", "添加用户指定权限")]
    [HttpPost("/api/users/{userId}/permissions/{kind}/{value:int}")]
    public Task<CommandResult> AddUserPermissionAsync([FromRoute]string userId, [FromRoute]PermissionKind kind, [FromRoute]int value)
    {
        // The :int constraint keeps non-numeric value segments from matching this route, so such
        // requests get 404 instead of reaching the command.
        return Mediator.Send(new AddUserPermissionCommand()
        {
            UserId = userId,
            Kind = kind,
            Value = value
        });
    }
 
    /// <summary>
    /// 移除指定用户的指定权限
    /// </summary>
    [OpenApiOperation("移除用户指定权限", "移除用户指定权限")]
    [HttpDelete("/api/users/{userId}/permissions/{kind}/{value:int}")]
    public Task<CommandResult> RemoveUserPermissionAsync([FromRoute]string userId, [FromRoute]PermissionKind kind, [FromRoute]int value)
    {
        return Mediator.Send(new RemoveUserPermissionCommand()
        {
            UserId = userId,
            Kind = kind,
            Value = value
        });
    }
}
