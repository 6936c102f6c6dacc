/*
 * Saves a workflow form (AuditInfo) as a draft, either updating an existing row or inserting a new
 * one, and publishes WorkflowSavedEvent for both. An update loads the row, requires an unsubmitted
 * status and that the caller is its responsible person, copies the request fields, writes the row
 * and tells the actor. A Reviewing row instead gets its flow spliced and its attachments replaced.
 * An insert takes a new code from the actor and writes the row inside a transaction. Task
 * creation, with a to-do first for types that need one, runs inside that transaction before the
 * commit.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers
{
    public class WorkflowSaveCommandHandler : IRequestHandler<WorkflowSaveCommand>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly IMediator _mediator;
        private readonly ILogger<WorkflowSaveCommandHandler> _logger;
        private readonly IIdentityService _identityService;
        private readonly IActorService _actor;

        public WorkflowSaveCommandHandler(
            IDbContext db,
            IDateTime time,
            IMediator mediator,
            ILogger<WorkflowSaveCommandHandler> logger,
            IIdentityService identityService,
            IActorService actor
        )
        {
            _db = db;
            _time = time;
            _mediator = mediator;
            _identityService = identityService;
            _actor = actor;
            _logger = logger;
        }

        public async Task Handle(WorkflowSaveCommand request, CancellationToken cancellationToken)
        {
            using var db = _db.GetConnection("Default");

            // Built up front for the insert path; the update path replaces it with the stored row.
            var model = AuditInfo.Create(request.Id, request.UserId, _time.Now, request.AuditType);

            _logger.LogInformation("收到工作流暂存请求 {@request}", request);

            if (request.IsUpdate())
            {
                model = await db.GetAsync<AuditInfo>(request.Id);

                if (model == null)
                {
                    throw new NotFoundException("权限不足，无法创建任务单");
                }

                if (model.Status.IsUnSubmitted() == false)
                {
                    throw new PreconditionException("页面数据已过期，请刷新页面后再试");
                }

                // The caller must be the row's current responsible person.
                if (model.Status.IsUnSubmitted() && model.ResponsiblePerson != request.UserId)
                {
                    throw new PreconditionException("用户身份已过期，请刷新页面后再试");
                }

                if (model.Status == AuditStatus.Reviewing)
                {
                    UpdateFlowDuringAuditing(model, request.Flow);
                    model.Attachments = request.Attachments;
                }
                else
                {
                    model.Title = request.Title;
                    model.Attachments = request.Attachments;
                    model.Data = request.Data;
                    model.Flow = request.Flow;
                }

                model.Save(request.UserId, _time.Now);
                // A blank responsible person falls back to the caller, on both paths.
                model.ResponsiblePerson = request.ResponsiblePerson.IsNullOrWhiteSpace()
                    ? request.UserId
                    : request.ResponsiblePerson;
                model.Remark = request.Remark;

                _logger.LogInformation("准备保存工作流数据 {@model}", model);

                await _db.GetConnection("Default").UpdateAsync(model);

                _actor.Update(new UpdateTaskInfoCommand()
                {
                    Workflow = model,
                    AuditId = model.Id,
                    UserId = model.ResponsiblePerson
                });
            }
            else
            {
                model.Title = request.Title;
                model.Attachments = request.Attachments;
                model.Data = request.Data;
                model.Flow = request.Flow;
                model.Remark = request.Remark;
                
                // A CreatedOn supplied by the request takes the place of the current time.
                model.Save(request.UserId, request.CreatedOn ?? _time.Now, false);
                
                model.ResponsiblePerson = request.ResponsiblePerson.IsNullOrWhiteSpace()
                    ? request.UserId
                    : request.ResponsiblePerson;

                // The code is fetched before the insert so that it is written with the row.
                model.Code = await _actor.NewAuditCode(request.AuditType);

                _logger.LogInformation("开始新增工作流 {@model}", model);

                // The row is kept only with its task: a task refused (no to-do for it) leaves no
                // form behind.
                db.Open();
                using var transaction = db.BeginTransaction();
                await db.InsertAsync(model, transaction);

                // For these types a to-do is created first and its Id is passed to the task;
                // otherwise the task is created without one.
                if (request.AuditType.ShouldCreateNewTodo())
                {
                    var todoInfo = await CreateTodoInfo(model.ResponsiblePerson, request.Id, request.AuditType,
                        request.Title);
                    await _mediator.Send(new CreateTaskInfoCommand()
                    {
                        Type = model.AuditType.GetTaskType(),
                        Workflow = model,
                        UserId = model.ResponsiblePerson,
                        TodoId = todoInfo.Id,
                        CreatedOn = request.CreatedOn,
                    }, cancellationToken);
                }
                else
                {
                    await _mediator.Send(new CreateTaskInfoCommand()
                    {
                        Type = model.AuditType.GetTaskType(),
                        Workflow = model,
                        UserId = model.ResponsiblePerson,
                        CreatedOn = request.CreatedOn
                    }, cancellationToken);
                }

                // An exception anywhere above leaves the transaction uncommitted when it is
                // disposed.
                transaction.Commit();
                _logger.LogInformation("新增工作流结束");
            }

            _logger.LogInformation("工作流暂存请求已处理");
            // The event gets the current time rather than request.CreatedOn, and carries the model
            // as saved or inserted.
            var evt = request.FastMapTo<WorkflowSavedEvent>();
            evt.CreatedOn = _time.Now;
            evt.Workflow = model;
            _actor.Publish(evt);
        }

        // 审批中，重新提交回退回的数据
        public static void UpdateFlowDuringAuditing(AuditInfo original, WorkflowSteps currentFlow)
        {
            WorkflowSteps originFlow = original.Flow;
            // Keeps the resubmitted steps after the stored current step. For example, with 6 steps
            // in currentFlow and originFlow.Current = 2, TakeLast(6 - 2 - 1 = 3) gives steps 3 to
            // 5, and the result is stored steps 0 to 2 followed by those 3. A count of zero or
            // less yields nothing, which leaves the stored flow unchanged.
            var left = currentFlow.Steps.TakeLast(currentFlow.Steps.Count() - originFlow.Current - 1);

            if (left.Any())
            {
                // 当前的在以后流程中的审批人重新生成审批步骤
                // 其他的使用原有的非当前步骤
                originFlow.Steps = originFlow.Steps.Take(originFlow.Current + 1).Concat(left);
            }

            // originFlow is the same object as original.Flow, so the steps were already replaced
            // on the model; the assignment only reattaches it.
            original.Flow = originFlow;
        }

        private async Task<TodoInfo> CreateTodoInfo(
            string userId, string workflowId,
            AuditType auditType, string title
        )
        {
            // The user is looked up by Id. That user is recorded both as the to-do's responsible
            // person and as its user, and workflowId serves as both its data key and its audit Id.
            var approver = await _identityService.GetUserAsync(userId);

            return await _mediator.Send(new CreateTodoInfoCommand()
            {
                ResponsiblePersonId = approver.UserId,
                ResponsiblePersonName = approver.Name,
                DataKey = workflowId,
                WorkflowTitle = title,
                UserId = approver.UserId,
                UserName = approver.Name,
                AuditId = workflowId,
                Type = auditType,
                Url = PageUrl.GetTaskTodoUrl(auditType, workflowId)
            });
        }
    }
}
