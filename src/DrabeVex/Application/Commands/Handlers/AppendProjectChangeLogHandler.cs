/*
 * For each project in the audit workflow whose Id is positive, builds a change-history entry filed
 * under that project's receipt workflow and hands it to the WorkflowLogActor. Handle walks the
 * projects in order and awaits InsertUpdateLogAsync for one project at a time. The helper resolves
 * the responsible person's display name and looks up a FinalEndOn diff for the project's Puid.
 * When that diff exists, the old and new dates are added to the content. A link to the source
 * workflow's read page is attached, and the entry is logged before it is sent.
 */
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using NorvoRix.Diffs;

namespace DrabeVex.Application.Commands.Handlers
{
    public class AppendProjectChangeLogHandler : IRequestHandler<AppendProjectChangeLogCommand>
    {
        private readonly IActorService _actor;
        private readonly IDbContext _db;
        private readonly ILogger<AppendProjectChangeLogHandler> _logger;
        private readonly IIdentityService _identityService;

        public AppendProjectChangeLogHandler(IActorService actor, IDbContext db, ILogger<AppendProjectChangeLogHandler> logger, IIdentityService identityService)
        {
            _actor = actor;
            _db = db;
            _logger = logger;
            this._identityService = identityService;
        }
        public async Task Handle(AppendProjectChangeLogCommand request, CancellationToken cancellationToken)
        {
            var workflow = request.Workflow;
            // Projects with an Id of zero or less are skipped; the rest are processed one after
            // another, not in parallel.
            var projects = workflow.Data.Projects.Where(p => p.Id > 0);
            foreach (var project in projects)
            {
                await InsertUpdateLogAsync(workflow, request.CreatedOn, project.ReceiptWorkflowId, project.Puid);
            }
        }

        private async Task InsertUpdateLogAsync(AuditInfo workflow, System.DateTime createdOn, string targetWorkflowId, string puid)
        {
            // A project without a receipt workflow id gets no entry, but the loop in Handle still
            // continues with the remaining projects.
            if (targetWorkflowId.IsNullOrWhiteSpace())
            {
                return;
            }

            var ResponsiblePerson = await this._identityService.GetUserNameAsync(workflow.ResponsiblePerson);
            // The diff is matched by both property name and project Puid, so a date change on
            // another project cannot appear in this entry; Find yields null when nothing matches.
            var diffModel = workflow.Data.ModifiedData.UpdateList.Find(p => p.Property == "FinalEndOn" && p.Id == puid);
            var log = new WorkflowLog
            {

                AuditId = targetWorkflowId,
                UserId = workflow.ResponsiblePerson,
                UserName = ResponsiblePerson,
                StepName = "变更人",
                Operation = "变更",
                OperationType = WorkflowActionType.Change,
                Remark = workflow.Id,
                OperatedOn = createdOn
            };

            // Without a FinalEndOn change, only the fixed change text is written, with no dates.
            if (diffModel != null)
            {
                log.Content = $"项目已变更;申请项目时间由{diffModel.OldContent.GetLocalDateStr()}调整至{diffModel.NewContent.GetLocalDateStr()};";
            }
            else 
            {
                log.Content = "项目已变更;";
            }

            // The link points at the source workflow, built from its AuditType, Id and DataKey,
            // not at the receipt workflow the entry is filed under.
            log.AddLink(log.Content, PageUrl.GetWorkflowReadUrl(workflow.AuditType, workflow.Id, workflow.DataKey, false), "查看变更信息");
            _logger.LogInformation("变更历史内容：{@log}", log);
            // The entry is handed to the actor without being awaited here.
            _actor.Send<WorkflowLogActor>(log);
        }
    }
}
