/*
 * Submits a workflow form by sending a fixed chain of mediator commands and then handing the
 * request to the actor service. A request that is not an update is saved first. A missing audit
 * type is read from audit_info. The submit permission is checked and the form data is passed
 * through the diff check. Later steps depend on the audit type and the diffed data, so the order
 * matters: any command that throws stops the chain before the actor is called.
 */
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using DrabeVex.Actors;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers
{
    public class SubmitCommandHandler : IRequestHandler<SubmitCommand>
    {
        private readonly IActorService _actor;
        private readonly IDbContext _db;
        private readonly ISender _sender;

        public SubmitCommandHandler(
            IActorService actor,
            IDbContext db,
            ISender mediator
        )
        {
            _actor = actor;
            _db = db;
            _sender = mediator;
        }
        
        public async Task Handle(SubmitCommand request, CancellationToken cancellationToken)
        {
            // A request that is not an update is stored through SaveCommand first, so the lookups
            // below, which all key on request.Id, run after it.
            if (!request.IsUpdate())
            {
                await _sender.Send(request.MapTo<SaveCommand>(), cancellationToken);
            }

            // Every type-dependent branch below reads AuditType, so an Unset value is replaced by
            // the stored audit_type of the same Id before any of them.
            if (request.AuditType == AuditType.Unset)
            {
                request.AuditType = await _db.GetConnection("Default").ExecuteScalarAsync<AuditType>(
                    "select audit_type from audit_info where id=@Id", new { request.Id });
            }

            await _sender.Send(new CheckWorkflowOperationCommand()
            {
                Id = request.Id,
                UserId = request.UserId,
                Action = WorkflowActionType.Submit
            }, cancellationToken);

            // 收款单暂时不用项目编码，无法保存returnDate
            if (request.AuditType.IsReceiptType(true) == false)
            {
                await _sender.Send(new SyncProjectAttributeNamesCommand(request.Data?.Projects), cancellationToken);
            }

            // The diff check's result replaces request.Data, so the ProjectChange test and receipt
            // linking below work on the checked data, not on what the client sent.
            request.Data = await _sender.Send(new CheckWorkflowDiffsCommand()
            {
                Data = request.Data,
                Type = request.AuditType
            }, cancellationToken);

            if (request.AuditType == AuditType.ProjectChange)
            {
                // Only an explicit false rejects; a null Data or ModifiedData lets the submit
                // through.
                if (request.Data?.ModifiedData?.IsChanged == false)
                {
                    throw new PreconditionException("未检测到变更内容，请变更项目信息后再提交");
                }
            }

            if (request.AuditType.IsReceiptType(false))
            {
                await _sender.Send(new ConnectReceiptCommand()
                {
                    UserId = request.UserId,
                    AuditId = request.Id,
                    Type = request.Data?.ReceiptData.CompleteType ?? 0,
                    DelayEndTime = request.Data?.ReceiptData.DelayEndTime,
                    ConnectedAuditIds = request.ConnectedAuditIds
                }, cancellationToken);
            }

            await _sender.Send(new UpdateTaskProcessingCommand(request.Id, request.UserId), cancellationToken);
            
            // Reached only when every earlier command succeeded.
            await _actor.SubmitAsync(request);
        }
    }
}
