/*
 * Handles an approved workflow only when its audit type is ProjectIssue: it builds an
 * IssueProjectsEvent from the workflow's non-deleted projects, first sends a TagProjectInfoCommand
 * for the audit and awaits it, and publishes the event on the bus only when the workflow is not
 * cascade-approved.
 */
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 项目下发
    /// </summary>
    public class NotifyProjectIssueHandler: INotificationHandler<WorkflowApprovalledEvent>
    {
        readonly IEventBus _bus;
        readonly ILogger<NotifyProjectIssueHandler> _logger;
        readonly ISender _sender;

        public NotifyProjectIssueHandler(IEventBus bus, ILogger<NotifyProjectIssueHandler> logger, ISender sender)
        {
            _bus = bus;
            _logger = logger;
            _sender = sender;
        }

        public async Task Handle(WorkflowApprovalledEvent notification, CancellationToken cancellationToken)
        {
            var workflow = notification.Workflow;
            if (workflow.AuditType != AuditType.ProjectIssue)
            {
                return;
            }

            // Soft-deleted projects are filtered out; ToList fixes the list before it is placed in
            // the event.
            var projects = workflow.Data.Projects.Where(p => !p.IsDeleted).ToList();
            var evt = new IssueProjectsEvent
            {
                Projects = projects,
                AuditType = workflow.AuditType,
                UserId = workflow.ResponsiblePerson,
                AuditId = workflow.Id
            };
            _logger.LogInformation("发送项目下发完成事件: {@evt}", evt);

            await _sender.Send(new TagProjectInfoCommand { AuditId = workflow.Id }, cancellationToken); //补签驳回项目

            // For cascade-approved workflows the event built above is only logged here and not
            // published.
            if (!workflow.IsCascadeApprovalled(true)) //不是级联审批，立即发出通知，不需要等待回执完成
            {
                await _bus.PublishAsync(evt, cancellationToken);
            }
        }
    }

}
