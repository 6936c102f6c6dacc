/*
 * Recalls a submitted form. It loads the form, runs CheckWorkflowOperationCommand for Recall, and
 * adds its own checks. These are: the caller must be the responsible person, not every step may be
 * approved yet, and the mapped model's actions must allow recall. It then sends
 * UpdateTaskProcessingCommand and awaits WorkflowActor with the original request.
 */
using Dapper;
using MediatR;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Models;

namespace DrabeVex.Application.Commands.Handlers;

public class RecallCommandHandler : IRequestHandler<RecallCommand>
{
    private readonly IActorService _actor;
    private readonly IDbContext _db;
    private readonly ISender _sender;
    public RecallCommandHandler(IActorService actor, IDbContext db, ISender sender)
    {
        _actor = actor;
        _db = db;
        _sender = sender;
    }

    private async Task<AuditInfo> GetAndCheckWorkflowExistence(string id)
    {
        // A missing id becomes NotFoundException rather than a null result.
        var entity = await _db.GetConnection().GetAsync<AuditInfo>(id) ??
                     throw new NotFoundException($"ID 为 {id} 的审批数据不存在");
        return entity;
    }


    public async Task Handle(RecallCommand request, CancellationToken cancellationToken)
    {
        var entity = await GetAndCheckWorkflowExistence(request.Id);
        var userId = request.UserId;
        var flow = entity.Flow;
        // This throws unless the form is Reviewing and the caller is its responsible person.
        await _sender.Send(new CheckWorkflowOperationCommand
        {
            Id = request.Id, UserId = request.UserId, Action = WorkflowActionType.Recall
        }, cancellationToken);

        if (userId != entity.ResponsiblePerson)
        {
            throw new PreconditionException($"非流程创建人禁止撤回");
        }

        if (flow.IsAllStepsApproved())
        {
            throw new PreconditionException("当前审批单已完成，不能撤回");
        }

        var model = entity.FastMapTo<AuditInfo, AuditModel>();

        // InitActions computes the actions for this user on the mapped copy. IsCanRecall false is
        // reported as the form being under discussion.
        model.InitActions(userId, false);
        if (!model.Actions.IsCanRecall)
        {
            throw new PreconditionException($"当前审批单正在沟通中，不能撤回");
        }

        // Tasks are updated before WorkflowActor performs the recall itself.
        await _sender.Send(new UpdateTaskProcessingCommand(request.Id, request.UserId), cancellationToken);

        await _actor.RequestAsync<WorkflowActor>(request);
    }
}
