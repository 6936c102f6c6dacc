/*
 * Serves the work-center pages for project workflow audits. Each action sends a
 * GetWorkflowInfoQuery through Mediator with the route id and the current user, wraps the returned
 * AuditModel in a view model built for that action, and uses WorkflowInfo.IsDetailPage to choose
 * between a Details view and a Submit view. The issue and change detail pages pass true to
 * IsDetailPage, while every approval page passes false. The receipt approval action also checks
 * the user's access to the project through IHelperRepository before it picks a view. The schedule
 * approval action loads a second, linked receipt workflow and passes it to its view model.
 */
using System.Linq;
using System.Threading.Tasks;
using FluentScheduler;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using DrabeVex.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[Authorize]
[OpenApiTag("工作中心模块")]
public class WorkPagesController : ViewController
{
    private readonly bool _enableProjectPermissionCheck;
    private readonly IHelperRepository _repo;

    public WorkPagesController(IConfiguration config, IHelperRepository repo)
    {
        _repo = repo;
        // The flag is set when the EnableProjectPermissionCheck setting is present and non-blank;
        // the value is read as a string, not parsed as a boolean.
        _enableProjectPermissionCheck = config.GetValue<string>("EnableProjectPermissionCheck").IsNotNullAndWhiteSpace();
    }


    [OpenApiOperation("项目下发详情页", "项目下发详情页")]
    [HttpGet("/works/project-issue-audit/{id}")]
    [Authorize]
    public async Task<IActionResult> ProjectIssuesDetails([FromRoute] string id)
    {
        AuditModel model = await Mediator.Send(new GetWorkflowInfoQuery
        {
            Id = id, CurrentUserId = CurrentUserId
        });
        var viewModel = new ProjectIssueViewModel(model,CurrentUserId, IsSystemAdmin);
        // Passing true here, as the change detail page also does, selects the detail-page rule for
        // issue pages; a false result falls through to the submit view.
        if (viewModel.WorkflowInfo.IsDetailPage(true))
        {
            return View("Issue_Details", viewModel);
        }

        return View("Issue_Submit", viewModel);
    }

    [HttpGet("/works/workflow-approve-issue/{id}")]
    [OpenApiOperation("项目下发审批页", "项目下发审批页")]
    public async Task<IActionResult> ProjectIssues([FromRoute] string id)
    {
        AuditModel model = await Mediator.Send(new GetWorkflowInfoQuery
        {
            Id = id, CurrentUserId = CurrentUserId
        });
        var viewModel = new WorkflowApproveIssueViewModel(model,CurrentUserId, IsSystemAdmin);
        if (viewModel.WorkflowInfo.IsDetailPage(false))
        {
            return View("IssueApprove_Details", viewModel);
        }

        return View("IssueApprove_Submit", viewModel);
    }

    [OpenApiOperation("项目变更详情页", "项目变更详情页")]
    [HttpGet("/works/project-change-audit/{id}")]
    public async Task<IActionResult> ProjectChangesDetails([FromRoute] string id)
    {
        AuditModel model = await Mediator.Send(new GetWorkflowInfoQuery
        {
            Id = id, CurrentUserId = CurrentUserId
        });
        var viewModel = new ProjectChangeViewModel(model, CurrentUserId, IsSystemAdmin);

        if (viewModel.WorkflowInfo.IsDetailPage(true))
        {
            return View("Change_Details", viewModel);
        }

        return View("Change_Submit", viewModel);
    }

    [OpenApiOperation("项目变更审批页", "项目变更审批页")]
    [HttpGet("/works/workflow-approve-change/{id}")]
    public async Task<IActionResult> ProjectChanges([FromRoute] string id)
    {
        AuditModel model = await Mediator.Send(new GetWorkflowInfoQuery
        {
            Id = id, CurrentUserId = CurrentUserId
        });
        var viewModel = new WorkflowApproveChangeViewModel(model, CurrentUserId, IsSystemAdmin);

        if (viewModel.WorkflowInfo.IsDetailPage(false))
        {
            return View("ChangeApprove_Details", viewModel);
        }

        return View("ChangeApprove_Submit", viewModel);
    }


    [OpenApiOperation("项目回执审批页", "项目回执审批页")]
    [HttpGet("/works/workflow-approve-receipt/{id}")]
    public async Task<IActionResult> ProjectRecept([FromRoute] string id)
    {
        AuditModel model = await Mediator.Send(new GetWorkflowInfoQuery
        {
            Id = id, CurrentUserId = CurrentUserId
        });
        var viewModel = new WorkflowApproveReceiptViewModel(model, CurrentUserId, IsSystemAdmin);
        //for check permission
        var project = model?.Data.Projects.FirstOrDefault();

        // A missing project, which includes a null model, skips every permission check and always
        // shows the read-only details view, never the submit view.
        if (project == null) // 空，说明配置表对应的项目不在local上
        {
            return View("ReceiptApprove_Details", viewModel);
        }
        else if (!IsSystemAdmin)
        {
            if (project.IsSecret)
            {
                // A secret project needs the user to be one of its stakeholders as returned for
                // this single id; otherwise the 403 view is rendered with a note in ViewBag.
                var ids = await _repo.GetSecretProjectStakeholderIds(CurrentUserId, [project.Id]);
                if (!ids.Contains(project.Id))
                {
                    ViewBag.AccessNote = "您无权查看此项目";
                    return View("403");
                }
            }
            else
            {
                // cloud dont check puid.
                if (LeanApp.AppType != LeanAppType.Standard)
                {
                    if (!await _repo.IsProjectStakeholder(project.Puid, CurrentUserId, true))
                    {
                        ViewBag.AccessNote = "您无权查看此项目";
                        return View("403");
                    }
                }
            }
        }

        // Reached only after access has been granted or skipped; false matches the other approval
        // pages.
        if (viewModel.WorkflowInfo.IsDetailPage(false))
        {
            return View("ReceiptApprove_Details", viewModel);
        }
        else
        {
            return View("ReceiptApprove_Submit", viewModel);
        }
    }

    [OpenApiOperation("过程调度审批页", "过程调度审批页")]
    [HttpGet("/works/workflow-approve-schedule/{id}")]
    public async Task<IActionResult> ProjectSchedule([FromRoute] string id)
    {
        AuditModel model = await Mediator.Send(new GetWorkflowInfoQuery
        {
            Id = id, CurrentUserId = CurrentUserId
        });

        // The first project's ReceiptWorkflowId links this schedule to a receipt workflow; a null
        // model, data or project yields null here.
        string refreceiptWorkflowId = model?.Data?.Projects.FirstOrDefault()?.ReceiptWorkflowId;
        AuditModel refReceiptAudit = null;
        // With no linked id, refReceiptAudit stays null and the view model is built without a
        // referenced receipt.
        if (refreceiptWorkflowId.IsNotNullAndWhiteSpace())
        {
            refReceiptAudit = await Mediator.Send(new GetWorkflowInfoQuery
            {
                Id = refreceiptWorkflowId, CurrentUserId = CurrentUserId
            });
        }

        var viewModel = new WorkflowApproveScheduleViewModel(model, CurrentUserId, IsSystemAdmin, refReceiptAudit);

        if (viewModel.WorkflowInfo.IsDetailPage(false))
        {
            return View("ScheduleApprove_Details", viewModel);
        }

        return View("ScheduleApprove_Submit", viewModel);
    }
}
