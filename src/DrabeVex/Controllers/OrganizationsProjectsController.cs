using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// 组织项目授权控制器
/// </summary>
[Authorize]
[OpenApiTag("组织项目授权模块")]
public class OrganizationsProjectsController : ApiController
{
    /// <summary>
    /// 查询组织项目授权列表
    /// </summary>
    /// <returns>已添加组织列表/未添加组织列表</returns>
    [HttpGet("/api/projects/organizations-projects")]
    [OpenApiOperation("查询组织项目授权列表", "根据项目PUID查询组织项目授权列表")]
    public Task<OrganizationsProjectsResult> GetUsersProjectsAsync([FromQuery] GetOrganizationsProjectsQuery query)=> Mediator.Send(query);

    /// <summary>
    /// 删除组织项目授权
    /// </summary>
    /// <param name="projectPuid"></param>
    /// <param name="organizationId"></param>
    /// <returns></returns>
    [HttpDelete("/api/projects/organizations-projects/{projectPuid}/{organizationId}")]
    [OpenApiOperation("删除组织项目授权", "根据项目PUID和组织ID删除组织项目授权")]
    public Task<CommandResult> DeleteUsersProjectsAsync([FromRoute] string projectPuid, [FromRoute] string organizationId) => Mediator.Send(
        new RemoveOrganizationsProjectsCommand()
        {
            ProjectPuid = projectPuid,
            OrganizationId = organizationId,
        }
    );

    /// <summary>
    /// 添加组织项目授权
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPost("/api/projects/organizations-projects")]
    [OpenApiOperation("添加组织项目授权", "根据项目PUID和组织ID添加组织项目授权")]
    public Task<CommandResult> AddOrganizationsProjects([FromBody] AddOrganizationsProjectsCommand cmd) => Mediator.Send(cmd);
}
