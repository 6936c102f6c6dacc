/*
 * Project-level endpoints of the approval workflow under the /api/audits prefix: linking receipts,
 * listing linked and linkable receipts, checking whether a receipt can be completed, checking
 * project uniqueness and removing a project. Most actions forward a bound command or query to
 * Mediator. Both uniqueness checks first load the form as AuditInfo from the Default connection
 * and throw PreconditionException when it is not found. The POST check merges the posted projects
 * over the stored ones before checking, so unsaved edits are judged together with the rest of the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper.Smoothie;
using NorvoRix.Actors;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.DomainEventHandlers;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Handlers;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("审批模块")]
[Route("/api/audits")]
public class AuditProjectController : ApiController
{
    /// <summary>
    /// 更新关联回执
    /// </summary>
    /// <returns></returns>
    [HttpPost("receipt-connected")]
    [OpenApiOperation("更新关联回执", "更新关联回执列表")]
    public async Task ReceiptConnect([FromBody] ConnectReceiptCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 提交回执关联申请
    /// </summary>
    /// <returns></returns>
    [HttpPost("{auditId}/receipt-connect-submitted")]
    [OpenApiOperation("触发关联回执提交", "触发关联回执提交")]
    public async Task ReceiptConnectSubmitted([FromRoute] ConnectReceiptSubmittedCommand cmd)
    {
        // [FromRoute] fills the command from the path, including auditId.
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 检查唯一性
    /// </summary>
    /// <returns></returns>
    [HttpGet("{auditId}/check")]
    [OpenApiOperation("流程项目唯一性检查", "流程项目唯一性检查")]
    public async Task<IActionResult> Check([FromRoute] string auditId, [FromServices] IDbContext db)
    {
        // The connection is disposed when the method returns, and the form is looked up by its
        // key.
        using var conn = db.GetConnection("Default");
        var audit = await conn.GetAsync<AuditInfo>(auditId);
        if (audit == null) throw new PreconditionException($"流程{auditId}不存在");

        // Checks the projects as they are stored on the form, passing along the caller's id.
        var result = await Mediator.Send(new CheckProjectUniquenessCommand
        {
            Projects = audit.Data.Projects,
            CurrentUserId = CurrentUserId
        });

        return Ok(result);
    }

    /// <summary>
    /// 检查唯一性
    /// </summary>
    /// <returns></returns>
    [HttpPost("{auditId}/check")]
    [OpenApiOperation("流程项目唯一性检查", "流程项目唯一性检查")]
    public async Task<IActionResult> DiffCheck([FromRoute] string auditId,
        [FromBody] List<WorkflowProjectModel> projects, [FromServices] IDbContext db)
    {
        using var conn = db.GetConnection("Default");
        var audit = await conn.GetAsync<AuditInfo>(auditId);
        if (audit == null) throw new PreconditionException($"流程{auditId}不存在");

        var ps = audit.Data.Projects;
        // A null or empty posted list leaves the stored projects as they are.
        if (projects?.Any() == true)
        {
            var projectIds = projects.ConvertAll(p => p.Puid).ToHashSet();
            // Stored projects whose Puid appears in the posted list are dropped, and the posted
            // ones are appended. Stored A, B, C with posted B' and D gives A, C, B', D.
            ps = ps.Where(p => !projectIds.Contains(p.Puid)).Concat(projects).ToList();
        }

        var result = await Mediator.Send(new CheckProjectUniquenessCommand
        {
            Projects = ps,
            CurrentUserId = CurrentUserId
        });

        return Ok(result);
    }

    /// <summary>
    /// 检查是否可回执完成
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpGet("{auditId}/check-receipt-done")]
    [OpenApiOperation("检查是否可回执完成", "检查是否可回执完成")]
    public async Task<IActionResult> ReceiptConnect([FromRoute] CheckIsCanReceiptDoneQuery cmd)
    {
        // The query is filled from the route, and the handler's result is returned as a 200 body.
        var result = await Mediator.Send(cmd);
        return Ok(result);
    }

    /// <summary>
    /// 获取已关联的回执列表
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpGet("receipt-connected")]
    [OpenApiOperation("获取已关联的回执列表", "获取当前回执单已关联回执的任务")]
    public async Task<IEnumerable<ConnectReceiptProjectModel>> GetReceiptList(
        [FromQuery] GetConnectedReceiptWorkflowsQuery cmd)
    {
        var result = await Mediator.Send(cmd);
        return result;
    }

    /// <summary>
    /// 获取可关联的回执列表
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpGet("receipt-to-connect")]
    [OpenApiOperation("获取可关联回执列表", "获取当前回执单可关联回执的任务列表")]
    public async Task<IEnumerable<ConnectReceiptProjectModel>> GetReceiptConnect(
        [FromQuery] GetConnectReceiptsQuery cmd)
    {
        // This list is stamped with the caller's id, while the linked-receipt list above uses only
        // what the client sends.
        cmd.UserId = CurrentUserId;
        var result = await Mediator.Send(cmd);

        return result;
    }

    /// <summary>
    /// 删除任务（管理员权限）
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpDelete("projects/remove/{puid}")]
    [OpenApiIgnore]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("删除项目", "删除项目")]
    public async Task RemoveProject([FromRoute] RemoveProjectCommand cmd)
    {
        // Admin only. OpenApiIgnore keeps this action out of the generated API description.
        await Mediator.Send(cmd);
    }
}
