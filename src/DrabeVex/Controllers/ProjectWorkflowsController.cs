/*
 * Manages workflow templates under /api/audits/template. It lists and counts them, looks one up by
 * code or by numeric type, creates and updates them, updates default branch options, and lists the
 * user types that approval nodes can use. Every read and write except the user-type list goes
 * through Mediator. The routes share the flows/ prefix, so ASP.NET Core route precedence decides
 * which action handles a given segment: literal segments win over constrained parameters, and
 * constrained parameters win over plain ones.
 */
using System;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DrabeVex.Application.Exceptions;
using DrabeVex.Domain;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("工作流模板")]
[Route("/api/audits/template")]
public class ProjectWorkflowsController : ApiController
{
    [HttpGet("flows")]
    [OpenApiOperation("获取工作流模板列表", "获取工作流模板列表")]
    public async Task<IEnumerable<WorkflowTemplate>> GetAllAsync([FromQuery] WorkflowTemplatesQuery query)
    {
        var result = await Mediator.Send(query);
        return result;
    }

    [HttpGet("flows-count")]
    [OpenApiOperation("获取工作流模板总数", "获取工作流模板总数")]
    public async Task<int> GetAllCountAsync([FromQuery] WorkflowTemplatesCountQuery query)
    {
        var result = await Mediator.Send(query);
        return result;
    }

    /// <summary>
    /// Only segments that are not user-type and do not match the int constraint on the next route
    /// reach this action, so a purely numeric value is routed by type and not by code.
    /// </summary>
    [HttpGet("flows/{code}")]
    [OpenApiOperation("按照编码获取工作流模板", "按照编码获取工作流模板")]
    public async Task<WorkflowTemplate> GetAsync(string code)
    {
        var result = await Mediator.Send(new WorkflowTemplateDetailQuery(code));
        return result;
    }

    /// <summary>
    /// The int constraint makes this route more specific than flows/{code}, so for example flows/3
    /// binds 3 to WorkflowType here.
    /// </summary>
    [HttpGet("flows/{type:int}")]
    [OpenApiOperation("按照类型获取工作流模板", "按照类型获取工作流模板")]
    public async Task<WorkflowTemplate> GetByTypeAsync(WorkflowType type)
    {
        var result = await Mediator.Send(new WorkflowTemplateDetailQuery(type));
        return result;
    }

    [HttpPost("flows")]
    [OpenApiOperation("创建工作流模板", "创建工作流模板")]
    public async Task CreateAsync(CreateWorkflowTemplateCommand cmd)
    {
        // A missing or unparsable body leaves cmd null, and that case is rejected with a
        // PreconditionException before anything is sent.
        if (cmd == null)
        {
            throw new PreconditionException("数据格式不合法");
        }

        await Mediator.Send(cmd);
    }

    [HttpPut("flows/{code}")]
    [OpenApiOperation("更新工作流模板", "更新工作流模板")]
    public async Task UpdateAsync(string code, UpdateWorkflowTemplateCommand cmd)
    {
        // The code from the route overwrites any code sent in the body, so the URL decides which
        // template is updated.
        cmd.Code = code;
        await Mediator.Send(cmd);
    }

    /// <summary>
    /// The literal score-options segment outranks the {code} PUT route, so this path is never read
    /// as a template code.
    /// </summary>
    [HttpPut("flows/score-options")]
    [OpenApiOperation("更新工作流模板默认分支选项", "更新工作流模板默认分支选项")]
    public async Task UpdateScoreOptionsAsync(UpdateWorkflowTemplateScoreOptionsCommand cmd)
    {
        await Mediator.Send(cmd);
    }

    [HttpGet("flows/user-type")]
    [OpenApiOperation("审批节点带人", "审批节点带人")]
    public IEnumerable<KeyValuePair<WorkflowUserType, string>> GetTemplateUserType()
    {
        // Pairs every WorkflowUserType value with its GetDescription text and sorts by key, which
        // is the enum's underlying numeric order.
        return
            Enum.GetValues<WorkflowUserType>()
                .Select(val => new KeyValuePair<WorkflowUserType, string>(val, val.GetDescription()))
                .OrderBy(val => val.Key);
    }
}
