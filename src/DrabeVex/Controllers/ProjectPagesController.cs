/*
 * Serves the project detail, receipt and process-schedule pages as MVC views for signed-in users.
 * The three project-detail routes all go through GetProjectView, which loads the project through
 * GetProjectByPuidAsync, applies the access rules for non-admins, maps the project into a view
 * model and picks the "Project" or "Receipt" view by status. The loader also leaves flags in
 * ViewBag (IsConnected, ArchivedOn, IsAdminCanTransfer), and GetProjectView reads ArchivedOn
 * afterwards, so the loader must run first. The receipt and schedule pages load a workflow record
 * by id, build their own view models, then choose a sub-tab and a details or submit view.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Mapster;
using MapsterMapper;
using Dapper;
using NSwag.Annotations;
using DrabeVex.Application;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Repositories;
using DrabeVex.ViewModels;

namespace DrabeVex.Controllers;

/// <summary>
/// 项目管理相关
/// </summary>
[Authorize]
[OpenApiTag("项目中心模块")]
public class ProjectPagesController : ViewController
{
    private readonly IMapper _mapper;
    private readonly IDbContext _db;
    private readonly IHelperRepository _repo;
    private readonly bool _enableProjectPermissionCheck;
    private readonly IIdentityService _identityService;

    public ProjectPagesController(IMapper mapper, IDbContext db, IHelperRepository repo, IConfiguration config
        , IIdentityService identityService)
    {
        _mapper = mapper;
        _repo = repo;
        _db = db;
        _identityService = identityService;
        // The flag depends on whether the setting has text that passes the not-blank check, not on
        // parsing it as a boolean.
        _enableProjectPermissionCheck = config.GetValue<string>("EnableProjectPermissionCheck").IsNotNullAndWhiteSpace();
    }


    /// <summary>
    /// 工作中心项目详情页
    /// </summary>
    /// <param name="puid"></param>
    /// <returns></returns>
    [HttpGet("/works/project-detail/{puid}")]
    [OpenApiOperation("工作中心项目详情页", "项目详情页")]
    public async Task<IActionResult> WorkProjectDetail(string puid)
    {
        ViewBag.Menu = "work-center";
        ViewBag.TabMenu = "project-issues";
        // GetProjectView sets Menu to "project-center" whenever a project is found, so
        // "work-center" survives only on the not-found view.
        return await GetProjectView(puid);
    }

    /// <summary>
    /// 项目中心项目详情页
    /// </summary>
    /// <param name="puid"></param>
    /// <returns></returns>
    [OpenApiOperation("项目中心项目详情页", "项目详情页")]
    [HttpGet("/projects/{puid}")]
    public async Task<IActionResult> ProjectsDetail(string puid)
    {
        ViewBag.Menu = "project-center";
        return await GetProjectView(puid);
    }

    /// <summary>
    /// 项目中心项目详情页
    /// </summary>
    /// <param name="puid"></param>
    /// <param name="auditId"></param>
    /// <returns></returns>
    [OpenApiOperation("项目中心项目详情页", "项目详情页")]
    [HttpGet("/projects/{puid}/{auditId}")]
    public async Task<IActionResult> ProjectWorkflowDetail(string puid, string auditId)
    {
        ViewBag.Menu = "project-center";
        // A non-empty auditId makes the loader take its workflow branch instead of the plain puid
        // lookup.
        return await GetProjectView(puid, auditId);
    }

    private async Task<IActionResult> GetProjectView(string puid, string workflowId = "")
    {
        var (project, workflowInfo) = await GetProjectByPuidAsync(puid, workflowId);
        // A missing project still renders the Project view, with a null Project and the full tree
        // hidden.
        if (project == null)
        {
            return View("Project", new ProjectDetailViewModel()
            {
                Puid = puid,
                CurrentUserId = CurrentUserId,
                Project = null,
                HideProjectFullTree = true
            });
        }

        // System admins skip every check. Secret projects need the user to be a stakeholder. Other
        // projects are checked only when the app type is not Standard.
        if (!IsSystemAdmin)
        {
            if (project.IsSecret)
            {
                // The call is given only this project's id, so the project is visible only if that
                // id comes back in the result.
                var uids = await _repo.GetSecretProjectStakeholderIds(CurrentUserId, [project.Id]);
                if (!uids.Contains(project.Id))
                {
                    ViewBag.AccessNote = "您无权查看此项目";
                    return View("403");
                }
            }
            else if (LeanApp.AppType != LeanAppType.Standard)
            {
                var isPermit = await _repo.IsProjectStakeholder(project.Puid, CurrentUserId, true);
                if (!isPermit)
                {
                    ViewBag.AccessNote = "您无权查看此项目";
                    return View("403");
                }
            }
        }

        var projectModel = await _mapper.From(project).AdaptToTypeAsync<IProjectCenterModel>();
        // ArchivedOn is set only on the workflow branch, from the workflow's ModifiedOn. When it
        // is present the page is read-only: these four actions are turned off and the full tree is
        // hidden.
        if (ViewBag.ArchivedOn != null)
        {
            projectModel.Actions.IsCanTurnReceipt = false;
            projectModel.Actions.IsCanSchedule = false;
            projectModel.Actions.IsCanAdd = false;
            projectModel.Actions.IsCanChange = false;
        }

        var result = new ProjectDetailViewModel()
        {
            Puid = project.Puid,
            CurrentUserId = CurrentUserId,
            Project = projectModel,
            HideProjectFullTree = ViewBag.ArchivedOn != null
        };

        // When a workflow was loaded, its responsible person replaces the receipt user fields from
        // the mapped project.
        if (workflowInfo != null)
        {
            result.Project.ReceiptUserId = workflowInfo.ResponsiblePerson;
            result.Project.ReceiptUserName = workflowInfo.ResponsiblePersonName;
            result.Project.ReceiptUserOrgNumber = workflowInfo.ResponsiblePersonOrgNumber;
            result.Project.ReceiptUserOrgFullPath = workflowInfo.ResponsiblePersonOrgFullPath;
        }

        ViewBag.Menu = "project-center";
        // Projects whose status counts as not issued get the editable Project view, and all others
        // get the Receipt view.
        if (result.Project.Status.IsNotIssued())
        {
            return View("Project", result);
        }
        return View("Receipt", result);
    }


    private async Task<(IProjectModel? Project, AuditModel? workflowInfo)> GetProjectByPuidAsync(string puid, string auditId)
    {
        // IsConnected is reset first, so every path leaves it with a value even when no workflow
        // is found.
        ViewBag.IsConnected = false;
        IProjectModel? project;
        AuditModel? workflowInfo = null;
        if (auditId.IsNotNullAndWhiteSpace())
        {
            // On this branch the project is the first one in the workflow's data, and
            // IsAdminCanTransfer is left unset.
            workflowInfo = await Mediator.Send(new GetWorkflowInfoQuery { CurrentUserId = CurrentUserId, Id = auditId });
            project = workflowInfo?.Data?.Projects.FirstOrDefault();
            ViewBag.ArchivedOn = workflowInfo?.ModifiedOn;
            ViewBag.IsConnected = workflowInfo?.IsConnected ?? false;
        }
        else
        {
            project = await Mediator.Send(new GetProjectModelByPuidQuery() { Puid = puid });
            // An admin may transfer a project only when it has passed and is not deleted.
            ViewBag.IsAdminCanTransfer = IsSystemAdmin && project?.Status == ProjectStatus.ProjectPassed && !project.IsDeleted;

            if (project?.IsNeedReceipt ?? false)
            {
                // The connection flag is read straight from audit_info for the project's receipt
                // workflow.
                var isConnected = await _db.GetConnection("Default").ExecuteScalarAsync<bool>(
                    "select is_connected from audit_info where id=@Id", new { Id = project.ReceiptWorkflowId });
                ViewBag.IsConnected = isConnected;
            }

            // The receipt workflow is loaded here so GetProjectView can fill in the receipt user
            // fields.
            if (project?.ReceiptWorkflowId.IsNotNullAndWhiteSpace() ?? false)
            {
                workflowInfo = await Mediator.Send(new GetWorkflowInfoQuery { CurrentUserId = CurrentUserId, Id = project.ReceiptWorkflowId });
            }
        }

        // As a fallback, puid is treated as a receipt workflow id. For example, /projects/X where
        // X is a receipt workflow id finds the project whose receipt_workflow_id equals X and then
        // loads it by its real puid. The fallback also runs when the workflow branch finds no
        // project.
        if (project == null)
        {
            var projPuid = await _db.GetConnection("Default").ExecuteScalarAsync<string>(
                "select puid from project where receipt_workflow_id = @Id", new { Id = puid });
            if (projPuid.IsNotNullAndWhiteSpace())
            {
                project = await Mediator.Send(new GetProjectModelByPuidQuery() { Puid = projPuid });
            }

            if (project?.ReceiptWorkflowId.IsNotNullAndWhiteSpace() ?? false)
            {
                workflowInfo = await Mediator.Send(new GetWorkflowInfoQuery { CurrentUserId = CurrentUserId, Id = project.ReceiptWorkflowId });
            }

            // This is recomputed here because the fallback may have found a different project, or
            // none.
            ViewBag.IsAdminCanTransfer = IsSystemAdmin && project?.Status == ProjectStatus.ProjectPassed && !project.IsDeleted;
        }

        return (project, workflowInfo);
    }

    /// <summary>
    /// 项目回执详情页
    /// </summary>
    /// <param name="id">审核id</param>
    /// <param name="repo"></param>
    /// <returns></returns>
    [HttpGet("/works/workflow-receipt-audit/{id}")]
    [OpenApiOperation("项目回执详情页", "项目回执详情页")]
    public async Task<IActionResult> ProjectReceipts([FromRoute] string id, [FromServices] IHelperRepository repo)
    {
        var workflowInfo = await Mediator.Send(new GetWorkflowInfoQuery { Id = id, CurrentUserId = CurrentUserId });
        // The null-forgiving operators assume the workflow always carries at least one project.
        var project = workflowInfo.Data!.Projects.FirstOrDefault()!;
        if (!IsSystemAdmin)
        {
            if (project.IsSecret)
            {
                var uids = await repo.GetSecretProjectStakeholderIds(CurrentUserId, [project.Id]);
                if (!uids.Contains(project.Id))
                {
                    ViewBag.AccessNote = "您无权查看此项目";
                    return View("403");
                }
            }
            else if (LeanApp.AppType != LeanAppType.Standard)
            {
                // Unlike the detail page, this check passes no third argument.
                var isPermit = await repo.IsProjectStakeholder(project.Puid, CurrentUserId);
                if (!isPermit)
                {
                    ViewBag.AccessNote = "您无权查看此项目";
                    return View("403");
                }
            }
        }

        // The stakeholder result runs for admins too and decides whether the viewer list can be
        // changed.
        var stakeholders = await repo.IsProjectStakeholder(project.Puid, CurrentUserId);
        var result = new ProjectReceiptViewModel(workflowInfo, CurrentUserId, IsSystemAdmin)
        {
            IsCanChangeProjectViewer = stakeholders
        };
        ViewBag.IsConnected = workflowInfo?.IsConnected ?? false;
        if (result.WorkflowInfo.ResponsiblePerson != result.CurrentUserId)
        {
            ViewBag.SubTab = "transferred";
        }
        else if(result.WorkflowInfo.Status!.IsUnSubmitted())
        {
            ViewBag.SubTab = "todo";
        }
        else
        {
            ViewBag.SubTab = "done";
        }

        // The workflow decides whether the page is a read-only details view or the submit form.
        if (result.WorkflowInfo.IsDetailPage(true))
        {
            return View("Receipt_Details", result);
        }
        return View("Receipt_Submit", result);
    }

    #region 过程调度

    /// <summary>
    /// 过程调度详情页
    /// </summary>
    /// <param name="id">审核id</param>
    /// <returns></returns>
    [HttpGet("/works/workflow-schedule-audit/{id}")]
    [OpenApiOperation("过程调度详情页", "过程调度详情页")]
    public async Task<IActionResult> ProjectSchedules([FromRoute] string id)
    {
        var workflowInfo = await Mediator.Send(new GetWorkflowInfoQuery { Id = id, CurrentUserId = CurrentUserId });
        AuditModel? workReceipt = null;
        // The first project's receipt workflow is also loaded and passed to the schedule view
        // model, which otherwise gets null.
        var receiptWorkflowId = workflowInfo?.Data?.Projects?.FirstOrDefault()?.ReceiptWorkflowId;
        if (receiptWorkflowId.IsNotNullAndWhiteSpace())
        {
            workReceipt = await Mediator.Send(new GetWorkflowInfoQuery { Id = receiptWorkflowId, CurrentUserId = CurrentUserId });
        }

        var result = new ProjectScheduleViewModel(workflowInfo, CurrentUserId,
            IsSystemAdmin, workReceipt);

        // The sub-tab follows the same three-way rule as the receipt page.
        if (result.WorkflowInfo.ResponsiblePerson != result.CurrentUserId)
        {
            ViewBag.SubTab = "transferred";
        }
        else if (result.WorkflowInfo.Status.IsUnSubmitted())
        {
            ViewBag.SubTab = "todo";
        }
        else
        {
            ViewBag.SubTab = "done";
        }

        // The same details-or-submit choice selects the schedule view.
        if (result.WorkflowInfo.IsDetailPage(true))
        {
            return View("Schedule_Details", result);
        }
        return View("Schedule_Submit", result);
    }

    #endregion
}
