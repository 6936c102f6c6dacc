/*
 * Submits a workflow record inside one database transaction, then sends out the submission, and
 * separately stores and applies a source tag for each audit. The submit handler loads the
 * AuditInfo by request id, or creates it first through a WorkflowSaveCommand when the request is
 * not an update. It copies the request's fields onto the record, advances its flow and status,
 * saves it and commits. Only after the commit does it refresh tags, notify the actors and update
 * the submitter's task. The tag handler keeps one AuditFromSource row per audit id and later
 * copies its FromSource onto project rows with that workflow id.
 */
using Dapper;
using Dapper.Smoothie;
using MediatR;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Actors;
using Microsoft.Extensions.Logging;
using DrabeVex.Application.Queries;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands.Handlers
{
    /// <summary>
    /// 任务单提交处理程序
    /// </summary>
    public class WorkflowSubmitCommandHandler : IRequestHandler<WorkflowSubmitCommand>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly IMediator _mediator;
        private readonly IIdentityService _identityService;
        private readonly IActorService _actor;
        private readonly ILogger<WorkflowSubmitCommandHandler> _logger;

        public WorkflowSubmitCommandHandler(IDbContext db, IDateTime time, IMediator mediator, ILogger<WorkflowSubmitCommandHandler> logger, IIdentityService identityService, IActorService actor)
        {
            _db = db;
            _time = time;
            _logger = logger;
            _mediator = mediator;
            _actor = actor;
            _identityService = identityService;
        }

        public async Task Handle(WorkflowSubmitCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();

            conn.Open();
            using var transaction = conn.BeginTransaction();

            var user = await _identityService.GetUserAsync(request.UserId);
            var workflow = await conn.GetAsync<AuditInfo>(request.Id, transaction);
            // An update request must point at an existing record, and a missing one ends the call
            // before anything is written.
            if (request.IsUpdate() && workflow == null)
                throw new NotFoundException("权限不足，无法创建任务单");
            
            // A non-update request with no record creates it through the save handler, then reads
            // it again by the same id so the changes below apply to the new row; a non-update
            // request whose record already exists goes on like an update.
            if (!request.IsUpdate() && workflow == null)
            {
                var command = request.FastMapTo<WorkflowSaveCommand>();

                await _mediator.Send(command, cancellationToken);
                //获取生成的子流程
                workflow = await conn.GetAsync<AuditInfo>(request.Id, transaction);
            }
            try
            {
                workflow.Title = request.Title;
                workflow.Attachments = request.Attachments;
                workflow.Data = request.Data;
                workflow.ConnectedAuditIds = request.ConnectedAuditIds; 

                // Flow is replaced with the result of Submit on the request's flow, stamped with
                // the current user's id and name, the remark and the current time.
                workflow.Flow = request.Flow.Submit(user.UserId, user.Name, request.Remark, _time.Now);
                //如果是生产任务单业务模式下的专业总师审查表单和专业总师审查清单要根据任务单的“备注”
                if (workflow.AuditType.IsReceiptType() && workflow.Data.ReceiptData != null)
                {
                    workflow.Data.ReceiptData.SubmitSuggestion = request.Remark;
                    workflow.Data.InitAuditData(workflow.Flow, workflow.ResponsiblePerson);
                }
                // The record's own Remark is cleared, while the request remark still goes into the
                // flow and the event.
                workflow.Remark = string.Empty;

                // A record still UnReceived is received first, so Submit runs on a received
                // record.
                if (workflow.Status == AuditStatus.UnReceived)
                    workflow.Receive(request.UserId, _time.Now);
                workflow.Submit(request.UserId, _time.Now, true);
                await conn.UpdateAsync(workflow, transaction);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Any failure while changing, saving or committing undoes the transaction and is
                // rethrown, so none of the notifications below are sent.
                transaction.Rollback();
                _logger.LogError("更新任务单报错: {@ex}",ex);
                throw;
            }


            var message = request.FastMapTo<WorkflowSubmittedEvent>();

            message.Remark = request.Remark;
            message.Workflow = workflow;
            message.CreatedOn = _time.Now;

            // Sent after the commit without the cancellation token; the project ids come from
            // Data, which may be null.
            await _mediator.Send(new UpsertWorkflowTagsCommand(workflow.Id, true, workflow.Data?.ProjectPuids));

            _actor.Send<WorkflowLogActor>(message);
            _actor.Publish(message);

            // The submitter's to-do is cleared and the task moves to Processed.
            _actor.Update(new UpdateTaskInfoCommand{ Workflow = message.Workflow, UserId = message.UserId, ShouldEliminateTodo = true, Status = TaskInfoStatus.Processed});
        }
    }

    /// <summary>
    /// 任务单下发来源处理程序
    /// </summary>
    public class TagAuditInfoHandler: IRequestHandler<TagAuditInfoCommand>,IRequestHandler<TagProjectInfoCommand>
    {
        private readonly IDbContext _db;
        private readonly ILogger<TagAuditInfoHandler> _logger;
        private readonly IDateTime _time;

        public TagAuditInfoHandler(IDbContext db,IDateTime time,ILogger<TagAuditInfoHandler> logger)
        {
            _db = db;
            _time = time;
            _logger = logger;
        }
        /// <summary>
        /// The first tag wins: an existing AuditFromSource for the id is kept and the request's
        /// FromSource and Type are ignored, but the request is logged either way.
        /// </summary>
        public async Task Handle(TagAuditInfoCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            var tag = await conn.GetAsync<AuditFromSource>(request.AuditId);
            if (tag == null)
            {
                tag = new AuditFromSource
                {
                    CreatedOn = _time.Now,
                    CreatedBy = request.CurrentUserId,
                    Id = request.AuditId,
                    FromSource = request.FromSource,
                    Type = request.Type
                };
                await conn.InsertAsync(tag);
            }
            _logger.LogInformation("单子打标签 : {@data}", request);
        }

        /// <summary>
        /// Copies the stored source onto every project row with this workflow id, outside any
        /// transaction; nothing happens when there is no tag or its FromSource is null or fails
        /// IsNotNullAndWhiteSpace.
        /// </summary>
        public async Task Handle(TagProjectInfoCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            var tag = await conn.GetAsync<AuditFromSource>(request.AuditId);
            if (tag?.FromSource is { } fromSource && fromSource.IsNotNullAndWhiteSpace() )
            {
                _logger.LogInformation("根据下发流程 {audit} 更新项目来源为 {tag}", request.AuditId, fromSource);
                await conn.ExecuteAsync("update project set from_source_code=@Tag where workflow_id=@AuditId",
                    new { request.AuditId, Tag = fromSource });
            }
        }
    }
}
