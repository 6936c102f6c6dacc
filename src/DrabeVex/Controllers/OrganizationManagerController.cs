/*
 * Manages organization managers by handing Mediator's Task straight back without awaiting, so the
 * handler's CommandResult or exception reaches the pipeline unchanged. Listing binds its query
 * from the query string, adding binds its command from the body, and removal builds its command
 * from two route segments.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;


/// <summary>
/// 组织管理员
/// </summary>
[OpenApiTag("组织管理员模块")]
[Authorize]
public class OrganizationManagerController : ApiController
{
    /// <summary>
    /// 组织的管理员列表
    /// </summary>
    [OpenApiOperation("获取组织管理员列表", "根据组织的OrgNumber获取组织管理员列表")]
    [HttpGet("/api/organization-managers")]
    public Task<OrganizationManagersResult> GetOrganizationManagerAsync([FromQuery]GetOrganizationManagersQuery query)
    {
        return Mediator.Send(query);
    }

    /// <summary>
    /// 添加组织管理员
    /// </summary>
    [OpenApiOperation("批量添加组织管理员", "批量添加组织管理员")]
    [HttpPost("/api/organization-managers")]
    public Task<CommandResult> AddOrganizationManagerAsync([FromBody]CreateOrganizationManagerCommand cmd)
    {
        return Mediator.Send(cmd);
    }
    /// <summary>
    /// 删除组织管理员
    /// </summary>
    [OpenApiOperation("删除组织管理员", "根据OrgNumber和UserId删除组织管理员")]
    [HttpDelete("/api/organization-managers/{orgNumber}/{userId}")]
    public Task<CommandResult> DeleteProjectAttributeAsync([FromRoute]string userId,[FromRoute]string orgNumber)
    {
        // Route values bind by name, so the parameter order differs from the route template's
        // orgNumber/userId order without any effect.
        return Mediator.Send(new DeleteOrganizationManagerCommand() { UserId = userId, OrgNumber = orgNumber});
    }
}
