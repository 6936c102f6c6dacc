/*
 * Moves a workflow past its current step once every approver on that step has approved. It ends
 * the step, increments Current, starts the next step, and then logs and publishes a
 * WorkflowStepToApproveEvent. The final check runs whether or not the step advanced. If Current is
 * then the last step and the status is not yet Approved, the handler awaits a
 * WorkflowApproveCommand through MediatR. That status check keeps a workflow that is already
 * approved from being approved a second time.
 */
using MediatR;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain.Events;
namespace DrabeVex.Application.Commands.Handlers
{
    /// <summary>
    /// workflow单个节点过滤处理
    /// </summary>
    public class WorkflowStepApproveCommandHandler : IRequestHandler<WorkflowStepApproveCommand>
    {
        private readonly IDateTime _time;
        private readonly ISender _sender;
        private readonly IActorService _actor;

        public WorkflowStepApproveCommandHandler(ISender sender, IDateTime time, IActorService actor)
        {
            _sender = sender;
            _time = time;
            _actor = actor;
        }

        public async Task Handle(WorkflowStepApproveCommand request, CancellationToken cancellationToken)
        {
            var workflowSteps = request.Workflow.Flow;
            // Current is a zero-based index into Steps, read with ElementAt.
            var currentIndex = workflowSteps.Current;
            var currentStep = workflowSteps.Steps.ElementAt(currentIndex);
            // 当前节点处理完毕
            if (currentStep.IsApproved())
            {
                workflowSteps.Steps.ElementAt(workflowSteps.Current).EndedOn = _time.Now;
                // There must be a step after the current one; if the current step was the last,
                // ElementAt on the next line throws.
                workflowSteps.Current++;
                workflowSteps.Steps.ElementAt(workflowSteps.Current).StartOn = _time.Now;
                // This assigns back the same Flow object that was changed in place above.
                request.Workflow.Flow = workflowSteps;
                var workflowEvent = new WorkflowStepToApproveEvent(request.UserId, request.Workflow, _time.Now, request.IsFromMobile);
                //记录流程审核日志
                _actor.Send<WorkflowLogActor>(workflowEvent);
                // 发布一个流程流转的事件
                _actor.Publish(workflowEvent);
            }

            // 最后一步审批完成，审批流程
            var flow = request.Workflow.Flow;

            // With 3 steps and Current 1 approved, Current becomes 2, which is the last step, so
            // WorkflowApproveCommand is sent in the same call.
            if (flow.IsCurrentLastStep() && request.Workflow.Status != AuditStatus.Approved)
                await _sender.Send(new WorkflowApproveCommand(request.Workflow, request.UserId, request.IsFromMobile), cancellationToken);
        }
    }
}
