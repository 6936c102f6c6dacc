/*
 * Returns task lists, task counts and new audit ids under /api/audits. Each action returns
 * Mediator's task directly, without async or await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("任务模块")]
[Route("/api/audits")]
public class TaskController : ApiController
{
    [HttpGet("tasks")]
    [OpenApiOperation("任务列表", "获取任务列表")]
    public Task<IEnumerable<TaskInfoModel>> GetTaskListAsync([FromQuery] GetTasksByTypeQuery cmd)
    {
        // The caller's id replaces any UserId from the query string, so the list is always for the
        // current user.
        cmd.UserId = CurrentUserId;
        var result = Mediator.Send(cmd);
        return result;
    }

    [HttpGet("tasks-count")]
    [OpenApiOperation("任务列表总数", "获取任务列表总数")]
    public Task<int> GetTaskListCountAsync([FromQuery] GetTasksByTypeCountQuery cmd)
    {
        cmd.UserId = CurrentUserId;
        var result = Mediator.Send(cmd);
        return result;
    }

    [HttpGet("tasks/{type}")]
    [OpenApiOperation("获取新的审批流 ID", "根据审批类型，获取新的审批流 ID")]
    public Task<string> GetTaskIdAsync([FromRoute] GetNewAuditCodeQuery cmd)
    {
        // The {type} route segment binds into GetNewAuditCodeQuery, and the handler returns the
        // new id.
        var result = Mediator.Send(cmd);
        return result;
    }
}
