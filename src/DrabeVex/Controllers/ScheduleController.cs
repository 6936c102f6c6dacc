/*
 * Handles process scheduling under /api/audits: it checks whether the caller may schedule a
 * project, schedules one project, and schedules a batch. In each action the caller's id from
 * CurrentUserId overwrites whatever user id the client sent.
 */
using System.Threading.Tasks;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("过程调度模块")]
[Route("/api/audits")]
public class ScheduleController : ApiController
{
    [HttpGet("schedule/check/{puid}")]
    [OpenApiOperation("过程调度检查", "检查是否有权限进行项目的过程调度")]
    public async Task<bool> IsCanSchedule([FromRoute] string puid)
    {
        var result = await Mediator.Send(new GetIsCanScheduleQuery()
        {
            ProjectPuid = puid,
            UserId = CurrentUserId
        });

        return result;
    }

    [HttpPost("schedule/project")]
    [OpenApiOperation("调度项目", "创建项目过程调度回执单")]
    public async Task<IActionResult> ScheduleProject(ScheduleProjectCommand cmd, [FromServices] Actors.IActorService actor)
    {
        // Overwritten here so the client cannot schedule on behalf of another user.
        cmd.CurrentUserId = CurrentUserId;
        // The new code is fetched before scheduling, so the response can return it even though the
        // actor does the scheduling.
        cmd.AuditId = await Mediator.Send(new GetNewCodeQuery());
        // Hands the command to the actor service and not to Mediator.
        await actor.ScheduleAsync(cmd);
        return Ok(new
        {
            AuditId = cmd.AuditId
        });
    }

    [HttpPost("batch-schedule/project")]
    [OpenApiOperation("批量调度项目", "批量创建项目过程调度回执单")]
    public async Task BatchScheduleProject([FromBody] BatchScheduleProjectCommand cmd)
    {
        cmd.CurrentUserId = CurrentUserId;
        await Mediator.Send(cmd);
    }
}
