/*
 * Handles a workflow approval event, but only for project-change audits. Unless the workflow
 * reports cascade approval, it first sends a command that appends a project change log entry with
 * the event's time. It then hands an IssueProjectsEvent to the actor service, listing the
 * workflow's projects, the responsible person and the audit id. Both steps depend on the same
 * cascade check, which is evaluated twice.
 */
using DrabeVex.Actors;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.Commands;

public class NotifyProjectChangeHandler : INotificationHandler<WorkflowApprovalledEvent>
{
    private readonly ISender _sender;
    private readonly IActorService _actor;

    public NotifyProjectChangeHandler(IActorService actor, ISender sender)
    {
        _actor = actor;
        _sender = sender;
    }

    public async Task Handle(WorkflowApprovalledEvent notification, CancellationToken cancellationToken)
    {
        var workflow = notification.Workflow;

        // Other audit types return here before anything is built or sent.
        if (workflow.AuditType != AuditType.ProjectChange)
        {
            return;
        }

        //添加项目变更履历
        if (!workflow.IsCascadeApprovalled(true))
        {
            // Awaited, so the log command finishes before the notification is dispatched.
            await _sender.Send(new AppendProjectChangeLogCommand()
            {
                Workflow = workflow,
                CreatedOn = notification.CreatedOn,
            }, cancellationToken);
        }


        //通知用户变更
        var evt = new IssueProjectsEvent()
        {
            Projects = workflow.Data.Projects.ToList(),
            AuditType = workflow.AuditType,
            UserId = workflow.ResponsiblePerson,
            AuditId = workflow.Id
        };

        // The event object is built either way, but it is handed to the actor service only when
        // this check holds.
        if (!workflow.IsCascadeApprovalled(true))
        {
            _actor.Send(new SendEventNotifyCommand(evt));
        }
    }
}
