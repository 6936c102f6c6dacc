/*
 * Records one user's approval on the current step of a workflow. The handler first refuses users
 * who are in chatting state. When the request carries a new Flow, it keeps the steps already
 * passed and replaces the ones after them. Approve acts only on middle steps. It ignores repeat or
 * unlisted approvers with a warning, and otherwise builds the remark, marks the person approved
 * and saves the workflow. It then logs and publishes a WorkflowUserApprovalledEvent and closes the
 * user's task unless the approval is a cascade. After that it either ends the flow directly, or
 * sends WorkflowStepApproveCommand once the whole step is approved.
 */
using MediatR;
using DrabeVex.Data;
using DrabeVex.Application.Interfaces;
using Microsoft.Extensions.Logging;
using DrabeVex.Application.Exceptions;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Actors;
using Dapper.Smoothie;
using DrabeVex;
using DrabeVex.Models;
using DrabeVex.Domain.Events;
namespace DrabeVex.Application.Commands.Handlers
{

    public class WorkflowUserApproveCommandHandler : IRequestHandler<WorkflowUserApproveCommand>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly IIdentityService _identityService;
        private readonly IActorService _actor;
        private readonly ILogger<WorkflowUserApproveCommandHandler> _logger;
        /// <summary>
        /// Appended to the remark when a cascade approval follows the same user's approval on the
        /// previous step.
        /// </summary>
        private const string CASCADE_MESSAGE = "因上个节点相同自动通过";
        public WorkflowUserApproveCommandHandler(IDbContext db, IDateTime time, IActorService actor, IIdentityService identityService, ILogger<WorkflowUserApproveCommandHandler> logger)
        {
            _db = db;
            _time = time;
            _actor = actor;
            _identityService = identityService;
            _logger = logger;
        }
        public async Task Handle(WorkflowUserApproveCommand request, CancellationToken cancellationToken)
        {
            if (request.Workflow.IsChatting(request.UserId))
            {
                throw new PreconditionException("沟通状态下不能执行审批操作");
            }
            var workflow = request.Workflow;
            // Only when the request brings a replacement flow are the upcoming steps rewritten;
            // otherwise the workflow is used as given.
            if (request.Flow != null)
            {
                //审核过程中调整步骤
                workflow = UpdateFlowDuringAuditing(workflow, request);
            }
            await Approve(workflow, request);
        }

        private async Task Approve(AuditInfo workflow, WorkflowUserApproveCommand request)
        {
            var userId = request.UserId;
            var remark = request.Remark;
            var isFromMobile = request.IsFromMobile;
            var isCascade = request.IsCascade;
            using var _conn = _db.GetConnection();
            // The stored record, read by id, is passed to the message helper together with the
            // in-memory workflow, which may hold a rewritten flow.
            var originAudit = await _conn.GetAsync<AuditInfo>(workflow.Id);
            var flow = workflow.Flow;
            // The first or last step is not handled in this method, so a request there saves
            // nothing and raises no events.
            if (!flow.IsCurrentLastStep() && !flow.IsCurrentFirstStep())
            {
                var current = flow.Current;
                var auditor = await _identityService.GetUserNameAsync(userId);
                var steps = flow.Steps.ToArray();
                var step = steps[current];
                ///修改当前节点状态
                var previousStep = steps[current - 1];
                // Find returns null when the user was not an approver on the previous step; in
                // that case the cascade branch cannot apply.
                var previousAuditor = previousStep.Persons.Find(p => p.UserId == userId);
                var currentAuditor = step.Persons.Find(p => p.UserId == userId);
                // The condition is true both when currentAuditor is null (null != false) and when
                // the person has already audited, so only an unaudited approver on this step gets
                // past it.
                if (currentAuditor?.HasAudited() != false)
                {
                    var msg = currentAuditor != null ? $"{auditor}({userId}) 已审批，不能重复审批" : $"{auditor}({userId})不是当前节点审批人";
                    _logger.LogWarning("异常审批行为：{msg}", msg);
                    return;
                }
                //设置处理意见
                var msg1 = AuditMessageHelper.GetDefaultApprovalMessage(workflow, originAudit, step, userId, request.DirectEndFlow, remark);
                if (previousAuditor?.Status == WorkflowStepStatus.Approval && isCascade)
                {
                    // If msg1 is the default approval text or blank, the remark is the cascade
                    // text alone; otherwise msg1 gets ";" added if absent, then the cascade text.
                    var realRemark = msg1 == AuditMessageHelper.DEFAULT_ARRROVAL_MESSAGE || msg1.IsNullOrWhiteSpace() ? "" : $"{msg1.AppendIfNotExists(";")}";
                    currentAuditor.Remark = $"{realRemark}{CASCADE_MESSAGE}";
                }
                else if (remark.IsNullOrWhiteSpace())
                {
                    currentAuditor.Remark = msg1;
                }
                else
                {
                    // msg1 "A" with remark "B" gives "A;B"; a blank msg1 gives just "B".
                    currentAuditor.Remark = $"{(msg1.IsNullOrWhiteSpace() ? "" : $"{msg1};")}{remark}";
                }
                currentAuditor.ProcessedOn = _time.Now;
                currentAuditor.Status = WorkflowStepStatus.Approval;

                flow.Steps = steps;
                workflow.Flow = flow;
                // The workflow is saved before the event is logged and published.
                await _conn.UpdateAsync(workflow);
                var workflowEvent = new WorkflowUserApprovalledEvent
                {
                    UserId = userId,
                    CreatedOn = _time.Now,
                    StepName = step.Name,
                    StepId = step.Id,
                    Operation = EnumHelper.GetDescription(WorkflowActionType.Approval),
                    Workflow = workflow,
                    IsDirectEndFlow = request.DirectEndFlow,
                    Remark = currentAuditor.Remark,
                    IsCascade = isCascade,
                    IsFromMobile = isFromMobile
                };

                _actor.Send<WorkflowLogActor>(workflowEvent);
                _actor.Publish(workflowEvent);

                // Afterwards, when DirectEndFlow is off and every approver on the step has
                // approved, WorkflowStepApproveCommand is sent to advance the flow.
                UpdateTask(workflowEvent);
                //处理快速审批,直接结束流程
                if (request.DirectEndFlow)
                {
                    // ElementAt runs here on the step that is still current, but the Where filter
                    // is lazy and is evaluated at Any and foreach, after Current has moved.
                    var psersonsModified = workflow.Flow.Steps.ElementAt(workflow.Flow.Current).Persons.Where(p => p.UserId != request.UserId && !p.HasAudited());//查找当前节点尚未审核的其他人
                    // 标记当前节点完成时间
                    workflow.Flow.Steps.ElementAt(workflow.Flow.Current).EndedOn = _time.Now;
                    // This jumps to the last index, for example 4 for 5 steps, before the approve
                    // command is sent.
                    workflow.Flow.Current = workflow.Flow.Steps.Count() - 1;
                    _actor.Send(new WorkflowApproveCommand(workflow, userId, isFromMobile));
                    if (psersonsModified.Any())
                    {
                        foreach (var person in psersonsModified)
                        {
                            _actor.Send(new UpdateTaskInfoCommand { Workflow = request.Workflow, UserId = person.UserId, Status = TaskInfoStatus.Processed, ShouldEliminateTodo = true, IsDeleted = true });
                        }
                    }
                }
                else if (step.IsApproved())
                {
                    //当前节点全部已审批，节点推进
                    _actor.Send(new WorkflowStepApproveCommand(workflow, userId, false));
                }
            }
        }
        private void UpdateTask(WorkflowUserApprovalledEvent request)
        {
            if (!request.IsCascade)
            {
                _actor.Update(
                    new UpdateTaskInfoCommand
                    {
                        Workflow = request.Workflow,
                        UserId = request.UserId,
                        ShouldEliminateTodo = true,
                        Status = TaskInfoStatus.Processed
                    }
                );
            }
        }
        /// <summary>
        /// This keeps the existing steps 0 through Current and appends the trailing steps of the
        /// requested flow. With Current 1 and 5 requested steps, truncateLength is 3, so old steps
        /// 0–1 are followed by requested steps 2–4. If truncateLength is 0 or less, TakeLast yields
        /// nothing and only the passed steps remain. The original's Flow is changed in place, and
        /// the same instance is returned.
        /// </summary>
        private static AuditInfo UpdateFlowDuringAuditing(AuditInfo original, WorkflowUserApproveCommand request)
        {
            var workflow = original.Flow;
            var flow = request.Flow;
            //强制规定已经过的步骤不能调整
            var truncateLength = flow.Steps.Count() - workflow.Current - 1;
            var steps = flow.Steps.TakeLast(truncateLength);
            workflow.Steps = workflow.Steps.Take(workflow.Current + 1).Concat(steps);
            original.Flow = workflow;
            return original;
        }
    }
}
