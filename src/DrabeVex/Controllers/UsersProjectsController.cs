/*
 * Manages which users are authorised on a project, identified by its puid, passing each request
 * straight to Mediator.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("用户项目授权模块")]
public class UsersProjectsController : ApiController
{
    [OpenApiOperation("获取项目授权的用户列表", "根据项目PUID查询项目授权的用户列表")]
    [HttpGet("/api/projects/users-projects")]
    public Task<UsersProjectsResult> GetUsersProjectsAsync([FromQuery] GetUsersProjectsQuery query)
        => Mediator.Send(query);

    [OpenApiOperation("批量添加项目授权用户", "批量添加项目授权用户")]
    [HttpPost("/api/projects/users-projects")]
    public Task<CommandResult> AddUsersProjectsAsync([FromBody] AddUsersProjectsCommand cmd)
        => Mediator.Send(cmd);
       
    /// <summary>
    /// Both route values are strings; the project is addressed by puid and not by its numeric id.
    /// </summary>
    [OpenApiOperation("删除项目授权用户", "根据项目PUID和用户ID删除项目授权用户")]
    [HttpDelete("/api/projects/users-projects/{projectPuid}/{userId}")]
    public Task<CommandResult> DeleteUsersProjectsAsync([FromRoute] string projectPuid, [FromRoute] string userId)
        => Mediator.Send(new RemoveUsersProjectsCommand { ProjectPuid = projectPuid, UserId = userId });    
}
