/*
 * Handles project attribute manager assignments by forwarding to Mediator: a list query bound from
 * the query string, an add command from the JSON body, and a remove command built from the route.
 * The class-level Authorize requires an authenticated caller for all three actions, with no role
 * check in this controller.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// 项目属性管理员控制器
/// </summary>
[Authorize]
[OpenApiTag("项目属性管理员授权模块")]
public class ProjectAttributeManagerController : ApiController
{
    /// <summary>
    /// 查询项目属性管理员列表
    /// </summary>
    /// <returns>项目属性列表</returns>
    [HttpGet("/api/projects/project-attribute-managers")]
    [OpenApiOperation("查询项目属性管理员列表", "根据属性代码和属性类型查询项目属性管理管理员列表")]
    public Task<ProjectAttributeManagersResult> GetProjectAttributeManageAsync([FromQuery] GetProjectAttributeManagerQuery query) => Mediator.Send(query);

    /// <summary>
    /// 添加项目属性管理员
    /// </summary>
    /// <returns></returns>
    [HttpPost("/api/projects/project-attribute-managers")]
    [OpenApiOperation("添加项目属性管理员", "添加项目属性管理员")]
    public Task<CommandResult> AddProjectAttributeManageAsync([FromBody] AddProjectAttributeManagerCommand cmd) => Mediator.Send(cmd);

    /// <summary>
    /// 删除项目属性管理员
    /// </summary>
    /// <param name="attributeType">属性类型</param>
    /// <param name="attributeCode">属性ID</param>
    /// <param name="userId">用户ID</param>
    /// <returns></returns>
    [HttpDelete("/api/projects/project-attribute-managers/{attributeType}/{attributeCode}/{userId}")]
    [OpenApiOperation("删除项目属性管理员", "根据用户ID、属性代码、属性类型删除项目属性管理员")]
    public Task<CommandResult> DeleteProjectAttributeAsync([FromRoute] string userId, [FromRoute] string attributeCode, [FromRoute] ProjectAttributeType attributeType)
    {
        // Route values bind by name, so it does no harm that the parameter order differs from the
        // route order. The attributeType segment is converted to ProjectAttributeType from either
        // the enum member name or its number.
        return this.Mediator.Send(new RemoveProjectAttributeManagerCommand()
        {
            UserId = userId,
            AttributeCode = attributeCode,
            AttributeType = attributeType
        });
    }
}
