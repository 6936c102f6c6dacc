/*
 * Chat endpoints tied to approval forms. Listing goes through Mediator. Starting, replying to and
 * cancelling a chat are sent as requests to ChatActor through the injected IActorService, and each
 * action completes when that request's task completes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("审批模块")]
[Route("/api/audits")]
public class ChatController : ApiController
{
    private readonly IActorService _actor;

    public ChatController(IActorService actor)
    {
        _actor = actor;
    }
    
    /// <summary>
    /// 审批流的沟通列表
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpGet("chats/{auditId}")]
    [OpenApiOperation("审批流程的沟通列表", "根据审批流 ID 获取沟通列表")]
    public async Task<IEnumerable<ChatInfo>> GetChatListAsync([FromQuery] GetChatInfosQuery cmd)
    {
        // The query is bound from the query string, and the handler's list is returned unchanged.
        var list = await Mediator.Send(cmd);
        return list;
    }

    /// <summary>
    /// 流程发起沟通
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPost("chats/start")]
    [OpenApiOperation("发起沟通", "审批流程发起沟通")]
    public async Task StartChatAsync(CreateChatCommand cmd)
    {
        // The command is handed to ChatActor as the client sent it, with no caller id added here.
        await _actor.RequestAsync<ChatActor>(cmd);
    }

    /// <summary>
    /// 流程回复沟通
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("chats/{id}/reply")]
    [OpenApiOperation("回复沟通", "审批流程回复沟通")]
    public async Task ReplyChatAsync([FromBody] ReplyChatCommand cmd)
    {
        await _actor.RequestAsync<ChatActor>(cmd);
    }

    /// <summary>
    /// 取消流程沟通（针对已发起的沟通）
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("chats/{id}/cancel")]
    [OpenApiOperation("取消沟通", "取消发起的沟通")]
    public async Task CancelChatAsync([FromRoute] CancelChatCommand cmd)
    {
        // Cancelling takes the chat id from the route and the caller's id from the identity,
        // because the command is bound with [FromRoute] and has no body.
        cmd.UserId = CurrentUserId;
        await _actor.RequestAsync<ChatActor>(cmd);
    }
}
