/*
 * Completes a process-schedule workflow once it is approved: it stamps the event time as the
 * actual end, sets the light to Normal or Delay, saves the workflow, marks the matching
 * project_schedule row completed, and then sends refresh events for light and index over the
 * workflow's project ids. Other audit types are ignored.
 */
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using MediatR;
using Microsoft.Extensions.Logging;
using NodaTime;
using Dapper.Smoothie;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 项目调度处理
    /// </summary>
    public class ProjectScheduleHandler : INotificationHandler<WorkflowApprovalledEvent>
    {
        readonly ISender _sender;
        readonly ILogger<ProjectScheduleHandler> _logger;
        readonly IDbContext _db;

        public ProjectScheduleHandler(ISender sender, IDbContext db, ILogger<ProjectScheduleHandler> logger)
        {
            _sender = sender;
            _db = db;
            _logger = logger;
        }

        public async Task Handle(WorkflowApprovalledEvent notification, CancellationToken cancellationToken)
        {
            var workflow = notification.Workflow;
            if (workflow.AuditType != AuditType.ProcessSchedule)
            {
                return;
            }

            _logger.LogInformation("{puid} 过程调度 {id} 回执完成", workflow.DataKey, workflow.Id);
            workflow.Data.ScheduleInfo.ActualEndTime = notification.CreatedOn;
            //项目已过计划完成日期，则为已延期
            workflow.Data.ScheduleInfo.Light = workflow.Data.ScheduleInfo.TargetEndTime >= LocalDate.FromDateTime(notification.CreatedOn) ? ProjectShowStatus.Normal : ProjectShowStatus.Delay;
            await _db.GetConnection().UpdateAsync(workflow);
            // The schedule row is found by audit_id, the workflow's id, and gets the same light
            // and completion time that were just saved on the workflow.
            await _db.GetConnection().ExecuteAsync("update project_schedule set status = @Status, show_status = @Light, completed_on = @CreatedOn where audit_id = @Id",
                new { Status = ProjectStatus.Completed, workflow.Data.ScheduleInfo.Light, notification.CreatedOn, workflow.Id });

            var evt = new RefreshProjectLightByPuidEvent
            {
                Puids = workflow.Data.ProjectPuids
            };
            var indexEvt = new RefreshProjectIndexByPuidEvent()
            {
                Puids = workflow.Data.ProjectPuids
            };
            await _sender.Send(new SendEventNotifyCommand(evt), cancellationToken);
            await _sender.Send(new SendEventNotifyCommand(indexEvt), cancellationToken);
        }
    }

}
