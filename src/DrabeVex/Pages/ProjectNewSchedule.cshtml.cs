/*
 * Prepares scheduling for the project named by the id query value. It proposes a target end date
 * from configured options and picks a default schedule account from a configured role. OnGet must
 * load Project before calling InitScheduleAccount, which reads it in every branch. When the
 * receipt workflow id is not blank, that workflow's information is also loaded.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NodaTime;

namespace DrabeVex.Pages;

public class ProjectNewScheduleModel : BasePageModel
{
    [BindProperty(SupportsGet = true, Name = "id")]
    public string Id { get; set; }
    public LocalDate TargetEndTime { get; set; }
    public string ScheduleAccount { get; set; }
    public string ScheduleAccountName { get; set; }
    public IProjectModel Project { get; set; }
    public AuditModel? ProjectReceiptWorkflowInfo { get; set; }

    /// <summary>
    /// Joins the other liable names with a full-width comma, and is null while Project is unset.
    /// </summary>
    public string? OtherPersonLiableNamesStr => Project?.OtherPersonLiableNames.Join("，");

    public async Task OnGet()
    {
        var options = await Mediator.Send(new GetScheduleOptionsConfigQuery());
        // Uses the server's local clock through DateTime.Now; for example, options.Days = 7 on the
        // 10th of a month gives the 17th.
        TargetEndTime = LocalDate.FromDateTime(DateTime.Now).PlusDays(options.Days);
        Project = await Mediator.Send(new GetProjectModelByPuidQuery() { Puid = Id });

        await InitScheduleAccount(options.DefaultRole);
        if (Project.ReceiptWorkflowId.IsNotNullAndWhiteSpace())
        {
            var workflowModel = await Mediator.Send(new GetWorkflowInfoQuery()
                { Id = Project.ReceiptWorkflowId, CurrentUserId = CurrentUserId });
            ProjectReceiptWorkflowInfo = workflowModel;
        }
    }

    /// <summary>
    /// Sets both the account id and its display name from the project person the role maps to. Any
    /// role without its own case falls back to the project manager.
    /// </summary>
    private async Task InitScheduleAccount(ProjectRole role)
    {
        switch (role)
        {
            case ProjectRole.ProjectManager:
                ScheduleAccount = Project.ManageBy;
                ScheduleAccountName = Project.Manager;
                break;
            case ProjectRole.ProjectAssigner:
                ScheduleAccount = Project.AssignerId;
                ScheduleAccountName = Project.Assigner;
                break;
            case ProjectRole.ProjectCreator:
                ScheduleAccount = Project.CreatedBy;
                ScheduleAccountName = Project.CreatedName;
                break;
            case ProjectRole.ProjectAccepter:
                ScheduleAccount = Project.AccepterId;
                ScheduleAccountName = Project.Accepter;
                break;
            case ProjectRole.ProjectPersonliable:
                ScheduleAccount = Project.PersonLiableId;
                ScheduleAccountName = Project.PersonLiable;
                break;
            case ProjectRole.WorkflowSubmitUser:
                // When a receipt is needed, the receipt workflow's responsible person is used, and
                // both fields become null if the query returns null. Without a receipt, the person
                // liable is used.
                if (Project!.IsNeedReceipt)
                {
                    var workflowModel = await Mediator.Send(new GetWorkflowInfoQuery()
                        { Id = Project.ReceiptWorkflowId, CurrentUserId = CurrentUserId });
                    ScheduleAccount = workflowModel?.ResponsiblePerson;
                    ScheduleAccountName = workflowModel?.ResponsiblePersonName;
                }
                else
                {
                    ScheduleAccount = Project.PersonLiableId;
                    ScheduleAccountName = Project.PersonLiable;
                }

                break;
            default:
                ScheduleAccount = Project.ManageBy;
                ScheduleAccountName = Project.Manager;
                break;
        }
    }
}
