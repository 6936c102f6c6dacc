/*
 * Serves the project attribute endpoints, each handing a query or command straight to Mediator and
 * returning its result, so validation and storage live in the handlers. Reads list attributes,
 * optionally filtered by type and scene, which may both be null and are passed on as is, or fetch
 * one attribute by integer id. Writes cover add, update by id, upsert, delete by id and batch
 * upsert. The list GET and the add POST share one path and are told apart only by verb. The
 * {id:int} route constraint means a non-integer id matches no action, so the request gets 404
 * rather than a binding error.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;
/// <summary>
/// Applies to every action. The admin-only writes add Authorize(Roles = "admin") on top, and
/// ASP.NET Core requires both, so those writes need an authenticated caller in the admin role while
/// the two reads need only authentication.
/// </summary>
[Authorize]
[OpenApiTag("项目属性授权模块")]
public class ProjectAttributeController : ApiController
{
    /// <summary>
    /// 查询指定类型的项目属性列表
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <returns>返回属性类型列表</returns>
    [HttpGet("/api/projects/project-attributes")]
    [OpenApiOperation("查询指定类型的项目属性列表", "根据项目Type查询该Type的项目属性列表")]
    public Task<IEnumerable<ProjectAttribute>> GetProjectAttributesAsync([FromQuery] ProjectAttributeType? type, [FromQuery] string? scene = null) => Mediator.Send(
        new GetProjectAttributesQuery()
        {
            AttrType = type,
            Scene = scene
        }
    );

    /// <summary>
    /// 查询项目属性
    /// </summary>
    /// <param name="id">项目id</param>
    /// <returns>返回项目属性</returns>
    [HttpGet("/api/projects/project-attributes/{id:int}")]
    [OpenApiOperation("查询项目属性", "根据项目ID查询项目属性")]
    public Task<ProjectAttribute> GetProjectAttributeAsync([FromRoute] int id) => Mediator.Send(
        new GetProjectAttributeByIdQuery()
        {
            Id = id
        }
    );


    /// <summary>
    /// 增加项目属性
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns>项目id,成功增加项目属性</returns>
    [HttpPost("/api/projects/project-attributes")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("增加项目属性", "增加项目属性")]
    public Task<ProjectAttribute> AddProjectAttributeAsync([FromBody] AddProjectAttributeCommand cmd) =>
        Mediator.Send(cmd);

    /// <summary>
    /// 更新项目属性
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns>成功更新项目属性</returns>
    [HttpPut("/api/projects/project-attributes/{id:int}")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("更新项目属性", "根据项目ID修改项目属性")]
    public Task<CommandResult> UpdateProjectAttributeAsync([FromBody] UpdateProjectAttributeCommand cmd) =>
        Mediator.Send(cmd);

    /// <summary>
    /// 更新项目属性
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns>成功更新项目属性</returns>
    [HttpPut("/api/projects/project-attributes")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("更新项目属性", "更新项目属性")]
    public Task UpsertProjectAttributeAsync([FromBody] UpsertProjectAttributeCommand cmd) =>
        Mediator.Send(cmd);

    /// <summary>
    /// 删除项目属性
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns>成功删除项目属性</returns>
    [HttpDelete("/api/projects/project-attributes/{id:int}")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("删除项目属性", "删除项目属性")]
    public Task DeleteProjectAttributeAsync([FromRoute] DeleteProjectAttributeCommand cmd) =>
        Mediator.Send(cmd);

    /// <summary>
    /// 批量更新项目属性
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns>成功批量更新项目属性</returns>
    [HttpPut("/api/projects/batch-project-attributes")]
    [OpenApiOperation("批量更新项目属性", "批量更新项目属性")]
    [Authorize(Roles = "admin")]
    public Task BatchUpsertProjectAttributeAsync([FromBody] BatchUpsertProjectAttributesCommand cmd) =>
        Mediator.Send(cmd);
}
