/*
 * Exposes system configuration under api/configs as thin HTTP endpoints: each action forwards a
 * bound command or query to Mediator, so validation and persistence happen in the handlers. Most
 * write actions carry the admin role attribute; the navbar update and every read action carry no
 * role attribute in this class. Actions typed as Task or Task<IEnumerable<ConfigInfo>> return the
 * handler's outcome directly. The IActionResult actions build a parameterless query, await it and
 * wrap the result in Ok.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Controllers;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Web.Controllers;

[Route("api/configs")]
[OpenApiTag("系统设置模块")]
[ApiController]
public class ConfigInfoController : ApiController
{
    /// <summary>
    /// The query's properties are bound from the query string, and the handler's sequence is
    /// serialized as the response body.
    /// </summary>
    [HttpGet("infos")]
    [OpenApiOperation("获取系统设置信息", """获取系统设置信息""")]
    public Task<IEnumerable<ConfigInfo>> GetSetupInfos([FromQuery] GetConfigsQuery query)
    {
        return Mediator.Send(query);
    }

    /// <summary>
    /// POST infos and POST batch-infos share an operation description but bind different command
    /// types, so clients pick the route by payload shape.
    /// </summary>
    [HttpPost("infos")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("更新系统设置信息", """更新系统设置信息""")]
    public Task UpsertSetupInfos([FromBody] UpsertConfigInfoCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    [HttpPost("batch-infos")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("更新系统设置信息", """更新系统设置信息""")]
    public Task BatchUpsertSetupInfos([FromBody] BatchUpsertConfigInfoCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    /// <summary>
    /// This action is mapped to PUT, so a POST to disable will not reach it.
    /// </summary>
    [HttpPut("disable")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("批量禁用系统设置信息", """批量禁用系统设置信息""")]
    public Task BatchUpdateConfigInfos([FromBody] BatchDisableConfigInfosCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    [Authorize(Roles = "admin")]
    [HttpPost("userid-options")]
    [OpenApiOperation("更新系统用户账号黑名单", """更新系统用户账号黑名单""")]
    public Task UpsertUserIdBlacklist([FromBody] UpsertUserIdBlacklistCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    [HttpGet("userid-options")]
    [OpenApiOperation("获取系统用户账号黑名单", """获取系统用户账号黑名单""")]
    public async Task<IActionResult> GetUserIdBlacklist()
    {
        // The handler's result is returned unchanged inside a 200 Ok.
        var data = await Mediator.Send(new GetUserIdBlacklistQuery());
        return Ok(data);
    }

    [Authorize(Roles = "admin")]
    [HttpPost("schedule-options")]
    [OpenApiOperation("更新过程调度时间配置", """更新过程调度时间配置""")]
    public Task UpsertScheduleDaysConfig([FromBody] UpsertScheduleConfigCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    [HttpGet("schedule-options")]
    [OpenApiOperation("获取过程调度时间配置", """获取过程调度时间配置""")]
    public async Task<IActionResult> GetScheduleDays()
    {
        var data = await Mediator.Send(new GetScheduleOptionsConfigQuery());
        return Ok(data);
    }

    [Authorize(Roles = "admin")]
    [HttpPost("email-options")]
    [OpenApiOperation("更新系统邮箱配置", """更新系统邮箱配置""")]
    public Task UpsertEmailOptionsConfig([FromBody] UpsertEmailOptionsConfigCommand cmd)
    {
        // Follows the same pattern as the other option updates: the JSON body is bound to the
        // command and sent.
        return Mediator.Send(cmd);
    }

    [HttpGet("email-options")]
    [OpenApiOperation("获取系统邮箱配置", """获取系统邮箱配置""")]
    public async Task<IActionResult> GetEmailOptions()
    {
        var data = await Mediator.Send(new GetEmailOptionsConfigQuery());
        return Ok(data);
    }

    [Authorize(Roles = "admin")]
    [HttpPost("todo-options")]
    [OpenApiOperation("更新待办时间配置", """更新待办时间配置""")]
    public Task UpsertTodoTimeOptionsConfig([FromBody] UpsertTodoTimeOptionsCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    [HttpGet("todo-options")]
    [OpenApiOperation("获取待办时间配置", """获取待办时间配置""")]
    public async Task<IActionResult> GetTodoTimeOptions()
    {
        var data = await Mediator.Send(new GetTodoTimeOptionsConfigQuery());
        return Ok(data);
    }
    
    /// <summary>
    /// Carries no role attribute, unlike the other POST actions in this class.
    /// </summary>
    [HttpPost("navbar-options")]
    [OpenApiOperation("更新导航栏配置", """更新导航栏配置""")]
    public Task UpsertNavbarOptionsConfig([FromBody] UpsertUserNavbarOptionsCommand cmd)
    {
        return Mediator.Send(cmd);
    }

    [HttpGet("navbar-options")]
    [OpenApiOperation("获取导航栏配置", """获取导航栏配置""")]
    public async Task<IActionResult> GetNavbarOptions()
    {
        var data = await Mediator.Send(new GetUserNavbarOptionsConfigQuery());
        return Ok(data);
    }
}
