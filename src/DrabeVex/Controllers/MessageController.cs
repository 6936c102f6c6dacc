/*
 * Exposes HTTP endpoints for per-user messages and for system messages, where each action forwards
 * a query or command bound from the query string, body or route to Mediator.Send. Reads return the
 * handler's value as the response body, while writes drop any handler result and answer with an
 * empty 200. Two actions build their own commands and fill CurrentUserId from the base controller
 * rather than from the request. The go-link action chains two requests for one id, a status change
 * and then a detail lookup, and chooses between a redirect and a plain 200.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[OpenApiTag("消息模块")]
[Authorize]
public class MessageController : ApiController
{
    /// <summary>
    /// 系统消息列表
    /// </summary>
    [HttpGet("/api/messages")]
    [OpenApiOperation("获取用户系统消息列表", "获取用户系统消息列表")]
    public async Task<IEnumerable<UserMessageModel>> GetUserMessagesAsync([FromQuery]GetUserMessagesQuery query)
    {
        return await Mediator.Send(query);
    }
    /// <summary>
    /// 系统消息数量
    /// </summary>
    [HttpGet("/api/messages-count")]
    [OpenApiOperation("获取用户系统消息数量", "获取用户系统消息数量")]
    public async Task<int> GetUserMessagesCountAsync([FromQuery]GetUserMessageCountQuery query)
    {
        return await Mediator.Send(query);
    }
    /// <summary>
    /// 系统消息详情
    /// </summary>
    [HttpGet("/api/messages/{id}")]
    [OpenApiOperation("获取用户系统消息详情", "获取用户系统消息详情")]
    public async Task<UserMessageModel> GetUserMessageAsync([FromQuery] GetUserMessageDetailQuery query)
    {
        return await Mediator.Send(query);
    }
    
    /// <summary>
    /// 发送消息给用户
    /// </summary>
    [HttpPost("/api/messages")]
    [OpenApiOperation("获取用户系统消息详情", "获取用户系统消息详情")]
    public async Task<IActionResult> CreateUserMessageAsync([FromBody]CreateUserMessageCommand cmd)
    {
        await Mediator.Send(cmd);
        // Ok() produces a 200 with no body, so callers learn only that the handler finished
        // without throwing.
        return Ok();
    }
    
    /// <summary>
    /// 更新用户系统消息状态
    /// </summary>
    [HttpPut("/api/messages/read")]
    [OpenApiOperation("更新用户消息状态", "更新用户消息状态")]
    public async Task<IActionResult> UpsertUserMessageStatusAsync([FromBody]ChangeUserMessageStatusCommand cmd)
    {
        await Mediator.Send(cmd);
        return Ok();
    }
    /// <summary>
    /// 批量更新用户系统消息状态
    /// </summary>
    [HttpPut("/api/messages/read-batch")]
    [OpenApiOperation("批量更新用户消息为已读", "批量更新用户消息为已读")]
    public async Task<IActionResult> BatchReadUserMessagesAsync([FromBody]BatchChangeUserMessageStatusCommand cmd)
    {
        await Mediator.Send(cmd);
        return Ok();
    }
    /// <summary>
    /// 批量更新用户系统消息为删除状态
    /// </summary>
    [HttpPut("/api/messages/delete-batch")]
    [OpenApiOperation("批量删除用户消息", "批量删除用户消息")]
    public async Task<IActionResult> BatchDeleteUserMessagesAsync([FromBody]BatchRemoveUserMessageStatusCommand cmd)
    {
        await Mediator.Send(cmd);
        return Ok();
    }
    
    /// <summary>
    /// 批量更新用户系统消息为全部已读状态
    /// </summary>
    [HttpPut("/api/messages/read-all")]
    [OpenApiOperation("更新用户消息为全部已读", "批量更新用户消息全部为已读")]
    public async Task<IActionResult> BatchReadAllUserMessagesAsync()
    {
        // The command is built here, so the user whose messages are all marked read comes from the
        // authenticated context and not from anything the caller sends.
        await Mediator.Send(new BatchReadAllUserMessageStatusCommand()
        {
            CurrentUserId = CurrentUserId
        });
        return Ok();
    }
    
    
    /// <summary>
    /// 消息的跳转链接
    /// </summary>
    [HttpGet("/messages/{id}/go")]
    [OpenApiOperation("更新用户消息状态同时跳转", "更新用户消息状态同时跳转")]
    public async Task<IActionResult> UpdateUserMessageStatusAngGoLinkAsync([FromRoute]string id)
    {
        // The status change is sent before the detail query, so the message read back already
        // reflects the update and the redirect happens only after the message has been marked.
        await Mediator.Send(new ChangeUserMessageStatusCommand()
        {
            Id = id, 
            CurrentUserId = CurrentUserId
        });
        var msg = await Mediator.Send(new GetUserMessageDetailQuery()
        {
            Id = id, CurrentUserId = CurrentUserId
        });
        // The redirect is chosen only when IsNotNullAndWhiteSpace accepts msg.Url; any other Url
        // value falls through to an empty 200.
        if (msg.Url.IsNotNullAndWhiteSpace())
        {
            // Redirect sends a 302 Found whose Location header is the message's stored Url.
            return Redirect(msg.Url);
        }
        
        return Ok();
    }
    
    /// <summary>
    /// 系统消息列表
    /// </summary>
    [HttpGet("/api/system/messages")]
    [OpenApiOperation("获取系统消息列表", "获取系统消息列表")]
    public async Task<IEnumerable<MessageInfo>> GetSystemMessagesAsync([FromQuery]GetSystemMessagesQuery query)
    {
        // System-message reads use MessageInfo rather than UserMessageModel, so these endpoints
        // return the message definitions themselves and not one user's copies.
        return await Mediator.Send(query);
    }
    /// <summary>
    /// 系统消息数量
    /// </summary>
    [HttpGet("/api/system/messages-count")]
    [OpenApiOperation("获取系统消息数量", "获取系统消息数量")]
    public async Task<int> GetSystemMessagesCountAsync([FromQuery]GetSystemMessageCountQuery query)
    {
        return await Mediator.Send(query);
    }
    /// <summary>
    /// 系统消息详情
    /// </summary>
    [HttpGet("/api/system/messages/{id}")]
    [OpenApiOperation("获取系统消息详情", "获取系统消息详情")]
    public async Task<MessageInfo> GetSystemMessageAsync([FromQuery]GetSystemMessageDetailQuery query)
    {
        return await Mediator.Send(query);
    }
    /// <summary>
    /// 创建/更新一个系统消息
    /// </summary>
    [HttpPost("/api/system/messages")]
    [OpenApiOperation("创建/更新系统消息", "创建/更新系统消息")]
    public async Task<IActionResult> UpsertSystemMessageAsync([FromBody]UpsertSystemMessageCommand cmd)
    {
        // This single POST serves both create and update, so the handler decides which one happens
        // from the command's contents.
        await Mediator.Send(cmd);
        return Ok();
    }
    /// <summary>
    /// 更新一个系统消息状态
    /// </summary>
    [HttpPut("/api/system/messages/status")]
    [OpenApiOperation("更新系统消息状态", "更新系统消息状态")]
    public async Task<IActionResult> UpsertSystemMessageStatusAsync([FromBody]ChangeSystemMessageStatusCommand cmd)
    {
        await Mediator.Send(cmd);
        return Ok();
    }
}
