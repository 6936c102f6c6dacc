/*
 * Handles an approved receipt workflow, whether it arrives as a WorkflowApprovalledEvent
 * notification or as a NotifyProjectReceiptedCommand that first loads the workflow by id. Both
 * entry points end in ProcessProjectReceiptAsync, which acts only on receipt audit types. It
 * publishes a ProjectReceiptedEvent on the bus, cascades cancellation to child projects for a
 * Cancelled receipt, and system-rejects project-change workflows still under review. Workflows
 * listed in ConnectedAuditIds are then approved with copies of the main workflow's data and flow,
 * saved, and given the same publish-and-cascade steps. Child cancellations and rejections are
 * handed to the actor service.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using MediatR;

namespace DrabeVex.Application.DomainEventHandlers
{
    public class NotifyProjectReceiptedHandler : IRequestHandler<NotifyProjectReceiptedCommand>,
        INotificationHandler<WorkflowApprovalledEvent>
    {
        /// <summary>
        /// The bus carries ProjectReceiptedEvent, the actor service takes the cancel and reject
        /// commands, and the sender runs the sub-project query.
        /// </summary>
        private readonly IEventBus _bus;
        private readonly IActorService _actor;
        private readonly IDbContext _db;
        private readonly ISender _sender;

        public NotifyProjectReceiptedHandler(IEventBus bus, IActorService actor, ISender sender, IDbContext db)
        {
            _bus = bus;
            _actor = actor;
            _db = db;
            _sender = sender;
        }


        /// <summary>
        /// 工作流审批通过后在总的处理方法
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task Handle(WorkflowApprovalledEvent notification, CancellationToken cancellationToken)
        {
            var audit = notification.Workflow;

            await ProcessProjectReceiptAsync(audit, notification.UserId, cancellationToken);
        }


        /// <summary>
        /// 项目取消或结题评分完成后, 通知项目管理服务处理项目取消或结题事宜
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="userId"></param>
        /// <param name="cancellationToken"></param>
        private async Task ProcessProjectReceiptAsync(AuditInfo workflow, string userId,
            CancellationToken cancellationToken)
        {
            // Any audit type that fails this check falls through with nothing published, cancelled
            // or rejected.
            if (workflow.AuditType.IsReceiptType(false))
            {
                var data = workflow.Data;
                // UserId on the event is the workflow's ResponsiblePerson, not the user who
                // triggered processing.
                await _bus.PublishAsync(new ProjectReceiptedEvent
                {
                    ProjectPuid = workflow.DataKey,
                    AuditId = workflow.Id,
                    Score = data.AuditData.Score,
                    UserId = workflow.ResponsiblePerson,
                    ReceiptType = data.AuditData.ReceiptType,
                    DelayEndTime = data.AuditData.DelayEndTime
                }, cancellationToken);

                // 项目自动取消
                if (data.AuditData.ReceiptType == ReceiptCompleteType.Cancelled)
                {
                    // Sub-projects are cancelled only for a Cancelled receipt; close and delay
                    // receipts leave child projects as they are.
                    await CancelSubProjectAsync(workflow, false, data.ReceiptData.ReceiptExplain);
                }



                // Runs for every receipt type, not only Cancelled, and only for the main
                // workflow's first project; connected workflows below skip this step.
                await UpdateProjectChangingWorkflowAsync(data.Projects.FirstOrDefault(), data.AuditData.ReceiptType);


                // 项目一键回执
                if (workflow.ConnectedAuditIds?.Any() is true)
                {
                    // One query loads all connected workflows through PostgreSQL ANY over the id
                    // array; ids with no row are simply absent from the result.
                    using var conn = _db.GetConnection();
                    var relevantWorkflows =
                        await conn.QueryAsync<AuditInfo>("select * from audit_info where id=ANY(@Ids)",
                            new { Ids = workflow.ConnectedAuditIds });
                    foreach (var receiptWorkflow in relevantWorkflows)
                    {
                        // Each connected workflow is approved as the main workflow's responsible
                        // person at the main workflow's ModifiedOn time; ModifiedOn must be set,
                        // since .Value on an empty nullable throws.
                        receiptWorkflow.Approve(workflow.ResponsiblePerson, workflow.ModifiedOn!.Value);
                        // Assigns Clone() results rather than the main workflow's own instances,
                        // so the connected workflows do not hold references to those objects.
                        receiptWorkflow.Data.ReceiptData = workflow.Data.ReceiptData.Clone();
                        receiptWorkflow.Data.AuditData = workflow.Data.AuditData.Clone();
                        receiptWorkflow.Flow = workflow.Flow.Clone();
                        // Saved on the connection opened above before its event is published.
                        conn.Update(receiptWorkflow);
                        // Score, receipt type and delay end time come from the main workflow's
                        // data, while project key, audit id and user come from the connected
                        // workflow.
                        await _bus.PublishAsync(new ProjectReceiptedEvent
                        {
                            ProjectPuid = receiptWorkflow.DataKey,
                            AuditId = receiptWorkflow.Id,
                            Score = data.AuditData.Score,
                            UserId = receiptWorkflow.ResponsiblePerson,
                            ReceiptType = data.AuditData.ReceiptType,
                            DelayEndTime = data.AuditData.DelayEndTime
                        }, cancellationToken);

                        // 项目自动取消
                        if (data.AuditData.ReceiptType == ReceiptCompleteType.Cancelled)
                        {
                            await CancelSubProjectAsync(receiptWorkflow, false, data.ReceiptData.ReceiptExplain);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 取消子项目
        /// </summary>
        /// <param name="auditInfo"></param>
        /// <param name="isDeleted"></param>
        /// <param name="receiptDescription"></param>
        private async Task CancelSubProjectAsync(AuditInfo auditInfo, bool isDeleted, string receiptDescription)
        {
            // Only the workflow's first project counts; a missing project or an Id of zero or less
            // ends the cascade with nothing sent.
            var project = auditInfo.Data.Projects.FirstOrDefault();
            if (project == null || project.Id <= 0)
                return;
            var childProjects = await _sender.Send(new GetSubProjectsQuery(project.Id, true));

            if (childProjects.Any())
            {
                foreach (var childProject in childProjects)
                {
                    // One CancelProjectCommand per child, flagged IsCascade and tied to the
                    // causing workflow, with a remark naming the parent project's title; both
                    // callers pass isDeleted as false.
                    _actor.Send(new CancelProjectCommand
                    {
                        CausingWorkflowId = auditInfo.Id,
                        Remark = $"父项目{project.Title}申请取消",
                        ReceiptDescription = receiptDescription,
                        IsCascade = true,
                        Puid = childProject.Puid,
                        UserId = auditInfo.ResponsiblePerson, IsDeleted = isDeleted
                    });
                }
            }
        }

        /// <summary>
        /// 回执完成后检查是否有正在变更中的流程，并更新
        /// </summary>
        /// <param name="project"></param>
        /// <param name="type"></param>
        private async Task UpdateProjectChangingWorkflowAsync(IProject project, ReceiptCompleteType type)
        {
            using var conn = _db.GetConnection();
            // Matches project-change workflows still in Reviewing whose JSON data has a
            // project_puid entry containing this project's Puid, through the PostgreSQL jsonb ?
            // operator.
            var workflows =
                await conn.QueryAsync<AuditInfo>("select * from audit_info where is_deleted=false and status=@Status and audit_type=@Type and data->'project_puid' ? @Puid",
                    new { Puid = project.Puid, Status = AuditStatus.Reviewing, Type = AuditType.ProjectChange });
            var enumerable = workflows.ToList();
            if (enumerable.Any())
            {
                foreach (var w in enumerable)
                {
                    // Flow.Current indexes Steps; the first Pending person of that step becomes
                    // the user the rejection is sent as.
                    var handlerPerson = w.Flow.Steps.ElementAt(w.Flow.Current).Persons
                        .Find(p => p.Status == WorkflowStepStatus.Pending);
                    // The remark embeds the project title and the receipt type's description, so
                    // the change submitter sees why the change was sent back.
                    _actor.Send(new WorkflowUserRejectCommand
                    {
                        Workflow = w, SystemReject = true,
                        SystemRejectStepName = "回执",
                        CurrentProcessPersonId = "drabevex",
                        UserId = handlerPerson.UserId,
                        Remark = $"项目「{project.Title}」已{type.GetDescription()}，驳回重新编辑"
                    });
                }
            }
        }

        public async Task Handle(NotifyProjectReceiptedCommand request, CancellationToken cancellationToken)
        {
            // A missing row raises PreconditionException with the requested id appended to the
            // message.
            var workflow = await _db.GetConnection().GetAsync<AuditInfo>(request.AuditId);
            if (workflow == null)
                throw new PreconditionException("待处理的工作流不存在" + request.AuditId);

            await ProcessProjectReceiptAsync(workflow, request.CurrentUserId, cancellationToken);
        }
    }
}
