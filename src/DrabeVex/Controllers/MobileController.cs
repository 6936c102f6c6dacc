/*
 * Serves mobile to-do endpoints under /api/mobile: it lists pending items, returns one item's
 * detail, gives pending and unread counts, and marks all unread items read. Each action binds its
 * query or command from the query string, route or body and passes it unchanged to Mediator, then
 * returns the handler's result as is. No user id is set here, so any limit to the caller's own
 * items comes from the handlers.
 */
using System.Threading.Tasks;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("待办模块")]
[Route("/api/mobile")]
public class MobileController : ApiController
{
    [HttpGet("todos")]
    [OpenApiOperation("所有未处理的待办", "查询当前用户所有收到的代办")]
    public async Task<IEnumerable<TodoInfo>> GetTodoListAsync([FromQuery] GetMobileTodoListQuery cmd)
    {
        var result = await Mediator.Send(cmd);
        return result;
    }

    /// <summary>
    /// With FromRoute on a complex type, the {id} segment fills the GetTodoInfoQuery property whose
    /// name matches id.
    /// </summary>
    [HttpGet("todos/{id}")]
    [OpenApiOperation("待办详情", "查询待办详情")]
    public async Task<TodoInfo> GetTodoDetailAsync([FromRoute] GetTodoInfoQuery cmd)
    {
        var result = await Mediator.Send(cmd);
        return result;
    }

    [HttpGet("todos-count")]
    [OpenApiOperation("所有未处理的待办个数", "查询当前用户所有收到的代办个数")]
    public async Task<int> GetTodoListCountAsync([FromQuery] GetMobileTodoListCountQuery cmd)
    {
        var result = await Mediator.Send(cmd);
        return result;
    }
    
    [HttpGet("todos-unread-count")]
    [OpenApiOperation("查询未读待阅总数", "查询未读待阅总数")]
    public async Task<int> GetUnReadTodoListCountAsync([FromQuery] GetMobileUnReadTodoCountQuery cmd)
    {
        var result = await Mediator.Send(cmd);
        return result;
    }

    //标记全部未读待阅已读
    [HttpPost("read-all")]
    [OpenApiOperation("标记全部未读待阅已读", "标记全部未读待阅已读")]
    public async Task ReadAllunReadTodosAsync([FromBody] ReadAllMobileUnReadTodosCommand cmd)
    {
        // No body is returned, and the request completes when the handler's task completes.
        await Mediator.Send(cmd);
    }
}
