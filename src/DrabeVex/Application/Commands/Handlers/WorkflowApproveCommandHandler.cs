/*
 * Finishes an approved workflow. It calls the domain Approve method, stamps the end time of the
 * last step and saves the record. It then hands a WorkflowApprovalledEvent to WorkflowLogActor and
 * publishes the same event to subscribers. The update is awaited before either send, so both
 * receive the event only after the save. Each call to _time.Now is separate, so the timestamps can
 * differ slightly.
 */
using MediatR;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain.Events;
using DrabeVex.Database;
using Dapper.Smoothie;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers
{
    public class WorkflowApproveCommandHandler : IRequestHandler<WorkflowApproveCommand>
    {
        private readonly IDateTime _time;
        private readonly IDbContext _db;
        private readonly IActorService _actor;

        public WorkflowApproveCommandHandler(IDateTime time, IDbContext db, IActorService actor)
        {
            _actor = actor;
            _db = db;
            _time = time;

        }

        public async Task Handle(WorkflowApproveCommand request, CancellationToken cancellationToken)
        {
            var originAudit = request.Workflow;
            originAudit.Approve(request.UserId, _time.Now);
            // 标记最后一个节点完成时间
            originAudit.Flow.Steps.LastOrDefault().EndedOn = _time.Now;
            // LastOrDefault is taken on Steps with no null check, so the flow needs at least one
            // step.
            await _db.GetConnection().UpdateAsync(originAudit);
            var workflowEvent = new WorkflowApprovalledEvent(request.UserId, originAudit, _time.Now, request.IsFromMobile);

            _actor.Send<WorkflowLogActor>(workflowEvent);
            _actor.Publish(workflowEvent);
        }
    }
}
