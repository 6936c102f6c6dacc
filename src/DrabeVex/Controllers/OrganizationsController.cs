/*
 * Serves organization data over HTTP, mostly by forwarding queries and commands to Mediator. Sync
 * is exposed under /x-api, apart from the /api routes. The manager-power check is the exception:
 * it answers admins at once and otherwise runs a Dapper query on the "Default" connection from an
 * injected IDbContext. Actions declared as plain Task return an empty 200 once their command
 * completes.
 */
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// 组织
/// </summary>
[OpenApiTag("组织模块")]
[Authorize]
public class OrganizationsController : ApiController
{
    /// <summary>
    /// 从指定的组织编号开始，同步组织数据
    /// </summary>
    [HttpPost("/x-api/organizations")]
    [OpenApiOperation("同步组织数据", "同步组织数据")]
    public async Task<CommandResult> SyncOrgAsync([FromBody] SyncOrganizationCommand cmd)
    {
        return await Mediator.Send(cmd);
    }
    /// <summary>
    /// 新增一个组织
    /// </summary>
    [HttpPost("/api/organizations")]
    [OpenApiOperation("新增组织数据", "新增组织数据")]
    public async Task AddOrgAsync([FromBody] AddOrgCommand cmd)
    {
        await Mediator.Send(cmd);
    }
    /// <summary>
    /// 更新一个组织
    /// </summary>
    [HttpPut("/api/organizations")]
    [OpenApiOperation("更新组织数据", "更新组织数据")]
    public async Task UpdateOrgAsync([FromBody] UpdateOrgCommand cmd)
    {
        await Mediator.Send(cmd);
    }
    /// <summary>
    /// 获取组织列表
    /// </summary>
    [HttpGet("/api/organizations")]
    [OpenApiOperation("组织列表","")]
    public Task<IEnumerable<OrganizationInfo>> GetAllAsync([FromQuery]GetAllOrganizationsQuery query)
    {
        return Mediator.Send(query);
    }
    /// <summary>
    /// 获取组织数量
    /// </summary>
    [HttpGet("/api/organizations-count")]
    [OpenApiOperation("组织总数","")]
    public Task<int> GetAllCountAsync([FromQuery]GetAllOrganizationsCountQuery query)
    {
        return Mediator.Send(query);
    }
    /// <summary>
    /// 查询组织详情
    /// </summary>
    [HttpGet("/api/organizations/{orgNumber}")]
    [OpenApiOperation("查询组织详情", "根据组织编号查询组织详情")]
    public Task<OrganizationInfo> GetAsync(string orgNumber)
    {
        // orgNumber is bound from the route segment by name and passed to the query's constructor.
        return Mediator.Send(new GetOrganizationQuery(orgNumber));
    }

    /// <summary>
    /// 查询子组织
    /// </summary>
    [HttpGet("/api/organizations/{orgNumber}/children")]
    [OpenApiOperation("查询组织详情", "根据组织编号获取子组织列表")]
    public Task<IEnumerable<ChildOrganizationModel>> GetChildrenAsync([FromRoute]string orgNumber, [FromQuery]bool filterAdmin)
    {
        // filterAdmin comes from the query string; when it is absent it binds to false.
        return Mediator.Send(new GetChildrenOrganizationQuery(orgNumber, filterAdmin));
    }
    
    /// <summary>
    /// 当前用户作为组织管理员在此组织是否有添加权
    /// </summary>
    [HttpGet("/api/organizations/{orgNumber}/manager-power")]
    [OpenApiOperation("组织的组织管理员添加权", "根据组织编号和当前用户获取组织管理员的添加权")]
    public async Task<bool> GetOrgManagersPowersAsync([FromRoute] string orgNumber,[FromServices]IDbContext _db)
    {
        // Admins get true without touching the database.
        if (IsAdmin)
        {
            return true;
        }
        
        // The query yields true only when the organization exists with org_status 1 and its
        // ancestor_org_numbers array shares at least one entry (PostgreSQL &&) with the
        // organizations this user manages; for example, ancestors {A,B} with the user managing B
        // gives true, and a user managing nothing yields an empty array and false. Values go in as
        // Dapper parameters.
        return  await _db.GetConnection("Default").ExecuteScalarAsync<bool>(@"select exists(
                                select oi.org_number from mvw_organization_levels mol inner join organization_info oi on oi.org_number=mol.org_number and oi.org_status=1
                                where oi.org_number=@orgNumber AND (mol.ancestor_org_numbers && array(select org_number from organization_manager where user_id=@userId))
                            );", new { orgNumber = orgNumber, userId = CurrentUserId });
    }
    
    /// <summary>
    /// 刷新全组织路径
    /// </summary>
    [HttpGet("/api/organizations/refresh-org-full-path")]
    [OpenApiOperation("刷新组织路径", "刷新组织路径")]
    public async Task RefreshOrgFullPathAsync(string orgNumber)
    {
        // orgNumber has no binding attribute and is not in the route, so it is read from the query
        // string.
        await Mediator.Send(new SyncOrgFullPathCommand()
        {
            OrgNumber = orgNumber
        });
    }

}
