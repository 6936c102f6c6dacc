/*
 * Gives admins manual triggers for background work. These actions are left out of the OpenAPI
 * document. Some forward a command to Mediator, and others publish an event straight to IEventBus
 * or IActorService. The save and issue triggers load the audit by workflowId and check that it
 * exists and that its type is ProjectIssue or ProjectChange. They then publish an event built from
 * the audit's projects, type and responsible person. Lookup and type failures still return 200 OK,
 * with a message in the body, so callers must read the body to tell them apart from "done".
 */
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.DomainEventHandlers;
using DrabeVex.Database;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize(Roles = "admin")]
[OpenApiIgnore]
[OpenApiTag("审批模块")]
[Route("/api/audits")]
public class RabbitController : ApiController
{
    [HttpPost("mq/trigger/project")]
    [OpenApiOperation("触发项目更新任务", "触发项目数据更新")]
    public async Task TriggerProjectChange(ProjectInfoChangedCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    [HttpPost("mq/trigger/todo")]
    [OpenApiOperation("触发待办任务", "触发待办推送")]
    public async Task TriggerTodoChange(SendOANotificationCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    [HttpPost("mq/trigger/workflow")]
    [OpenApiOperation("触发工作流更新任务", "触发工作流更新任务")]
    public async Task<IActionResult> TriggerWorkflowChange([FromServices] IEventBus bus,
        [FromBody] WorkflowChangedEvent evt)
    {
        // The event is published exactly as it was bound from the body.
        await bus.PublishAsync(evt);
        return Ok("done");
    }

    [HttpPost("mq/trigger/project/save")]
    [OpenApiOperation("触发暂存", "触发项目暂存")]
    public async Task<IActionResult> TriggerSaveProjects([FromServices] IEventBus bus, [FromServices] IDbContext db,
        [FromQuery] string workflowId)
    {
        // Loads the audit row whose key equals workflowId.
        var audit = await db.GetConnection().GetAsync<Data.AuditInfo>(workflowId);
        if (audit == null)
        {
            return Ok("流程不存在");
        }

        // Any other audit type is turned away before audit.Data.Projects is read.
        if (audit.AuditType != AuditType.ProjectIssue && audit.AuditType != AuditType.ProjectChange)
        {
            return Ok("流程类型不匹配");
        }

        // 后台暂存
        await bus.PublishAsync(new SaveProjectsEvent()
        {
            Projects = audit.Data.Projects,
            AuditType = audit.AuditType,
            AuditId = workflowId,
            UserId = audit.ResponsiblePerson
        });
        return Ok("done");
    }

    [HttpPost("mq/trigger/project/issue")]
    [OpenApiOperation("触发下发", "触发项目下发")]
    public async Task<IActionResult> TriggerIssueProjects([FromServices] IEventBus bus, [FromServices] IDbContext db,
        [FromQuery] string workflowId)
    {
        // Uses the same lookup and checks as TriggerSaveProjects; only the published event type
        // differs.
        var audit = await db.GetConnection().GetAsync<Data.AuditInfo>(workflowId);
        if (audit == null)
        {
            return Ok("流程不存在");
        }

        if (audit.AuditType != AuditType.ProjectIssue && audit.AuditType != AuditType.ProjectChange)
        {
            return Ok("流程类型不匹配");
        }

        // 后台下发
        await bus.PublishAsync(new IssueProjectsEvent()
        {
            Projects = audit.Data.Projects,
            AuditType = audit.AuditType,
            AuditId = workflowId,
            UserId = audit.ResponsiblePerson
        });
        return Ok("done");
    }

    [HttpPost("mq/trigger/project/create-receipt")]
    [OpenApiOperation("触发创建项目回执单", "创建项目回执单")]
    public async Task<IActionResult> TriggerCreateProjectReceipt([FromServices] IEventBus bus,
        [FromBody] CreateProjectReceiptEvent evt)
    {
        // As with the workflow trigger, the bound event goes to the bus unchanged.
        await bus.PublishAsync(evt);
        return Ok("done");
    }

    [HttpPost("mq/trigger/project/notify-receipt")]
    [OpenApiOperation("触发项目回执审批通过事件", "触发项目回执审批通过事件")]
    public async Task<IActionResult> TriggerProjectReceiptDone([FromBody] NotifyProjectReceiptedCommand cmd)
    {
        await Mediator.Send(cmd);
        return Ok("done");
    }

    [HttpPost("mq/trigger/workflow/{id}/step-to-approve")]
    [OpenApiOperation("触发审批进入下一环节", "触发审批进入下一环节")]
    public async Task<IActionResult> TriggerWorkflowStepToApprove(string id, [FromServices] IDbContext db,
        [FromServices] IActorService actor)
    {
        var audit = await db.GetConnection().GetAsync<Data.AuditInfo>(id);
        // The property pattern matches only a non-null audit whose status is Reviewing. A missing
        // id or any other status does nothing and still returns "done".
        if (audit is { Status: AuditStatus.Reviewing })
        {
            // ModifiedOn is expected to be set on a Reviewing audit; .Value throws if it is null.
            actor.Publish(new WorkflowStepToApproveEvent("drabevex", audit, audit.ModifiedOn!.Value, false));
        }

        return Ok("done");
    }

    [HttpPost("mq/trigger/email")]
    [OpenApiOperation("触发邮件发送任务", "触发邮件发送任务")]
    public async Task TriggerEmailChange(SendEmailCommand cmd)
    {
        await Mediator.Send(cmd);
    }
}
