/*
 * Exposes the approval workflow over HTTP. Each action takes a command or query, usually stamps it
 * with the caller's id from CurrentUserId, and hands it to Mediator, so the controller holds no
 * workflow state of its own. Creating a change form first obtains a form id through
 * GetNewCodeQuery, then validates the requested projects and stores a draft through SaveCommand.
 * Creating an issue form leaves all of that to NewIssueWorkflowCommand and redirects to the new
 * form's page. Save and submit each have a first-time action and a repeat action, where the repeat
 * action calls EnableUpdateMode before sending the same command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Dapper.Smoothie;
using NorvoRix.Actors;
using NorvoRix.Diffs;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.DomainEventHandlers;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Handlers;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

/// <summary>
/// Every action needs an authenticated user unless it opts out, and relative routes sit under
/// /api/audits.
/// </summary>
[Authorize]
[OpenApiTag("审批模块")]
[Route("/api/audits")]
public class AuditController : ApiController
{
    private readonly INorvoRixActorService _actor;

    public AuditController(INorvoRixActorService actor)
    {
        _actor = actor;
    }

    /// <summary>
    /// 创建下发单
    /// </summary>
    /// <param name="puid"></param>
    /// <param name="fromSource"></param>
    /// <returns></returns>
    [HttpGet("/works/projects/new-issue")]
    [OpenApiOperation("创建下发单", "创建下发单")]
    public async Task<IActionResult> CreateIssueWorkflow([FromQuery] string puid, [FromQuery] string fromSource)
    {
        // The route begins with a slash, so it ignores the controller's /api/audits prefix. The
        // handler returns the new form id, which goes into the redirect target.
        var id = await Mediator.Send(new NewIssueWorkflowCommand
        {
            CurrentUserId = CurrentUserId,
            Puid = puid,
            FromSource = fromSource
        });

        // Answers with a redirect rather than a body, so a browser following the link lands on the
        // issue audit page for the new form.
        return Redirect($"/works/project-issue-audit/{id}");
    }

    /// <summary>
    /// 创建变更单【可提交待变更的多个任务 id】
    /// </summary>
    /// <param name="puids"></param>
    /// <returns></returns>
    [HttpGet("/works/projects/new-change")]
    [OpenApiOperation("创建变更单", "创建变更单")]
    public async Task<IActionResult> CreateChangeWorkflow([FromQuery] string[] puids)
    {
        var userId = CurrentUserId;
        // The form id is requested before any validation, so it is obtained even when the puids
        // below are rejected.
        var auditId = await Mediator.Send(new GetNewCodeQuery());

        // With no puids, an empty change draft with default WorkflowData is saved. Its page URL is
        // returned as a 200 body, not as a redirect as in CreateIssueWorkflow.
        if (puids == null || !puids.Any())
        {
            await Mediator.Send(new SaveCommand
            {
                AuditType = AuditType.ProjectChange,
                Title = string.Empty,
                Data = new WorkflowData(),
                Id = auditId,
                UserId = userId
            });

            return Ok($"/works/project-change-audit/{auditId}");
        }

        var projects = await Mediator.Send(new GetWorkflowProjectModelsByPuidQuery { ProjectPuids = puids });
        if (projects == null) throw new PreconditionException("项目获取异常");

        // A count mismatch is treated as missing projects. The message names each requested puid
        // with no matching Puid in the result: requesting a, b and c and getting back a and c
        // reports b.
        if (projects.Count != puids.Length)
        {
            var non = puids.Where(puid => !projects.Any(p => p.Puid == puid));
            throw new PreconditionException($"待变更的项目 {string.Join(", ", non)} 不存在");
        }

        // Every project must allow change. Otherwise one line per blocked project is joined with
        // newlines into a single exception, so the caller sees all of them at once.
        var noChanges = projects.Where(p => !p.IsCanChange);
        if (noChanges.Any())
        {
            var pnames = string.Join("\n", noChanges.Select(p => $"项目 {p.Title} 不能变更"));
            throw new PreconditionException(pnames);
        }

        // CachedProjectPuids keeps the puids exactly as requested, next to the loaded project
        // models.
        await Mediator.Send(new SaveCommand
        {
            AuditType = AuditType.ProjectChange,
            Title = string.Empty,
            Data = new WorkflowData
            {
                Projects = projects,
                CachedProjectPuids = puids
            },
            Id = auditId,
            UserId = userId
        });

        return Ok($"/works/project-change-audit/{auditId}");
    }

    /// <summary>
    /// 审批单详情
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet("{id}")]
    [OpenApiOperation("审批单详情", "根据 ID 获取审批单详情")]
    public async Task<AuditModel> GetAsync([FromRoute] GetWorkflowInfoQuery query)
    {
        // The route id is bound into the query object, and the handler's AuditModel is returned
        // unchanged.
        var result = await Mediator.Send(query);
        return result;
    }

    /// <summary>
    /// 审批单暂存(首次)
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPost("save")]
    [OpenApiOperation("审批单暂存", "未提交状态，可暂存审批单(首次)")]
    public async Task SaveAsync(SaveCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 审批单暂存(重新暂存)
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/save")]
    [OpenApiOperation("审批单暂存", "未提交状态，可暂存审批单(非首次)")]
    public async Task ReSaveAsync([FromBody] SaveCommand cmd)
    {
        // This call is the only difference from SaveAsync. It marks the command for the non-first
        // save before it is sent.
        cmd.EnableUpdateMode();
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 更新流程附件
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{auditId}/update-attachments")]
    [OpenApiOperation("更新流程附件", "更新流程附件")]
    [Authorize(Roles = "admin")]
    public async Task UpdateAttachmentsAsync([FromBody] UpdateWorkflowAttachmentsCommand cmd)
    {
        // Restricted to the admin role, on top of the controller-wide Authorize.
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 审批单提交(首次)
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    [HttpPost("submit")]
    [OpenApiOperation("审批单提交(未暂存)", "未暂存的审批单提交")]
    public async Task SubmitAsync([FromBody] SubmitCommand cmd, [FromServices] IDbContext db)
    {
        await Mediator.Send(cmd);
    }
    
    /// <summary>
    /// 审批单提交(重新提交)
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="db"></param>
    /// <returns></returns>
    [HttpPut("{id}/submit")]
    [OpenApiOperation("审批单提交(已暂存)", "已暂存的审批单提交")]
    public async Task ReSubmitAsync([FromBody] SubmitCommand cmd, [FromServices] IDbContext db)
    {
        // As with ReSaveAsync, EnableUpdateMode is the only difference from SubmitAsync.
        cmd.EnableUpdateMode();
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 同意审批
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/approve")]
    [OpenApiOperation("同意审批", "同意审批单内容")]
    public async Task ApproveAsync([FromBody] ApproveCommand cmd)
    {
        // The acting user always comes from the authenticated identity and overwrites any UserId
        // sent in the body. Reset, reject, recall and cancel follow the same pattern.
        cmd.UserId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 重置审批【驳回后的单子可先重置，然后再编辑】
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/reset")]
    [OpenApiOperation("重置审批", "驳回后的审批单需先重置，才能再次编辑")]
    public async Task ResetAsync([FromBody] ResetCommand cmd)
    {
        cmd.UserId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 转办
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/transfer")]
    [OpenApiOperation("审批转办", "将审批单转办给其他人")]
    public async Task TransferAsync([FromBody] TransferCommand cmd)
    {
        // The caller is recorded as the current process person, and the rest of the transfer comes
        // from the body.
        cmd.CurrentProcessPersonId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 驳回
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/reject")]
    [OpenApiOperation("审批驳回", "驳回审批单，重新需改")]
    public async Task RejectAsync([FromBody] RejectCommand cmd)
    {
        cmd.UserId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 废弃审批
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/drop")]
    [OpenApiOperation("审批废弃", "未提交的审批单，可废弃（下发单除外）")]
    public async Task DropAsync([FromBody] AbandonCommand cmd)
    {
        // A UserId sent in the body is kept, and the caller fills it only when it is null or
        // empty. CurrentProcessPersonId is always the caller, so the two values can differ.
        if(cmd.UserId.IsNullOrEmpty()) cmd.UserId = CurrentUserId;
        cmd.CurrentProcessPersonId = CurrentUserId; // 防止 admin 废弃
        
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 撤回【提交后还未操作者处理前可撤回】
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/recall")]
    [OpenApiOperation("审批撤回", "撤回已提交的审批单")]
    public async Task RecallAsync([FromBody] RecallCommand cmd)
    {
        cmd.UserId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 取消审批（等提交的人都反馈完，再取消，管理员使用）
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpPut("{id}/cancel")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("审批取消", "取消审批单")]
    public async Task CancelAsync([FromBody] CancelWorkflowCommand cmd)
    {
        cmd.UserId = CurrentUserId;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// 审批历史记录
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [HttpGet("{id}/logs")]
    [OpenApiOperation("审批日志", "获取审批流程历史记录")]
    public async Task<IEnumerable<WorkflowLog>> GetWorkflowLogAsync([FromRoute] GetWorkflowLogsQuery cmd)
    {
        // The log query carries the caller's id as well as the route id.
        cmd.UserId = CurrentUserId;
        var logs = await Mediator.Send(cmd);

        return logs;
    }

    /// <summary>
    /// 根据审核单获取项目变更对比
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [HttpGet("{id}/diff-changes")]
    [OpenApiOperation("变更对比", "生成项目变更对比清单")]
    public async Task<DiffModelData> GetProjectChangesAsync([FromRoute] string id)
    {
        // Loads the stored form for the caller, then diffs its data under the form's own audit
        // type. A null diff result gives a null response.
        var audit = await Mediator.Send(new GetWorkflowInfoQuery { Id = id, CurrentUserId = CurrentUserId });
        var result = await Mediator.Send(new CheckWorkflowDiffsCommand
        {
            Data = audit.Data,
            Type = audit.AuditType
        });

        return result?.ModifiedData;
    }

    /// <summary>
    /// 获取项目变更对比
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    [HttpPost("{id}/diff-changes")]
    [OpenApiOperation("变更对比", "生成项目变更对比清单")]
    public async Task<DiffModelData> GetProjectsChangesAsync([FromBody] WorkflowData data)
    {
        // Diffs data posted in the body instead of a stored form. Type is left unset and the route
        // id is not read.
        var result = await Mediator.Send(new CheckWorkflowDiffsCommand
        {
            Data = data,
        });

        return result?.ModifiedData;
    }

    /// <summary>
    /// 批量获取 ID
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    [HttpGet("newids")]
    [AllowAnonymous]
    [OpenApiOperation("批量生成唯一Id", "批量获取唯一Id")]
    public async Task<string[]> GetNewIds([FromServices] IActorService actor, [FromQuery] int count = 1)
    {
        // Asks TaskIdActor for count codes in one request, and count defaults to 1 when the query
        // string omits it. AllowAnonymous lets this action answer without authentication despite
        // the class attribute.
        var result = await actor.RequestAsync<TaskIdActor, string[]>(new GetNewCodesQuery(count));
        return result;
    }
}
