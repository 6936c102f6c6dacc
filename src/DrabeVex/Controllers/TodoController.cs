/*
 * Serves to-do endpoints under /api/audits. Listing, cancelling and sending go through Mediator.
 * The check and refresh actions return void after handing a message to the actor service, so the
 * HTTP response carries no result from that work. The current user service and actor service come
 * in through the constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DrabeVex.Application;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using DrabeVex.Actors;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("待办模块")]
[Route("/api/audits")]
public class TodoController : ApiController
{
    public TodoController(ICurrentUserService currentUserService,
        IActorService actor)
    {
        _currentUserService = currentUserService;
        _actor = actor;
    }

    private readonly ICurrentUserService _currentUserService;
    private readonly IActorService _actor;

    [HttpGet("todos")]
    [OpenApiOperation("所有未处理的待办", "查询当前用户所有收到的代办")]
    public async Task<IEnumerable<TodoModel>> GetTodoListAsync([FromQuery] GetTodoListQuery cmd)
    {
        var result = await Mediator.Send(cmd);
        return result;
    }

    [HttpPost("todos/check")]
    [OpenApiOperation("接收待办", "接收所有未待接收待办")]
    public void CheckAllTodos()
    {
        // The user id comes from ICurrentUserService, not from the request.
        _actor.Send(new ReceiveAllTodosCommand()
        {
            UserId = _currentUserService.UserId
        });
    }

    [HttpPost("todos/cancel")]
    [OpenApiOperation("消待办", "消除待阅或者待办")]
    public async Task EliminateTodo(EliminateOATaskCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    [HttpPost("todos/send")]
    [OpenApiOperation("触发待办任务", "触发待办推送")]
    public async Task TriggerTodoChange(SendOANotificationCommand cmd)
    {
        // Sends the same command type as the admin-only trigger in RabbitController; only
        // [Authorize] applies here.
        await Mediator.Send(cmd);
    }

    [HttpGet("todos/refresh")]
    [OpenApiOperation("刷新待办", "检测所有到期未发的待办，并补发")]   
    public void RefreshAllTodos()  
    {
        // Sends the message to OATodoCheckActor with no user id attached, so this action does not
        // limit it to the caller.
        _actor.Send<OATodoCheckActor>(new CheckTodoMessage());
    }
}
