/*
 * Handles the transfer of a workflow to another account in two stages. TransferCommandHandler
 * checks the operation and marks the task as processing before passing the request to the workflow
 * actor. WorkflowTransferCommandHandler changes the workflow object carried in its request. It
 * rejects transfers during a chat or once every step is approved. It then either reassigns an
 * unsubmitted workflow's responsible person and current step person, or replaces the requesting
 * user among the current step's persons. Both paths save the workflow, mark the transferring
 * user's task Transferred, log and publish the event, and may write a user log.
 */
using Dapper;
using Dapper.Smoothie;
using MediatR;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Actors;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using Microsoft.Extensions.Caching.Memory;

namespace DrabeVex.Application.Commands.Handlers
{

    public class TransferCommandHandler : IRequestHandler<TransferCommand>
    {
        private readonly IActorService _actor;
        private readonly ISender _sender;
        public  TransferCommandHandler(IActorService actor,ISender sender)
        {
            _actor = actor;
            _sender = sender;
        }

        public async Task Handle(TransferCommand request, CancellationToken cancellationToken)
        {
            // The check is awaited first, so an exception from it stops the processing update and
            // the actor request; the target account goes in TransferToUserId.
            await _sender.Send(new CheckWorkflowOperationCommand{Id = request.Id,
                UserId = request.UserId,
                CurrentProcessPersonId = request.CurrentProcessPersonId,
                Action = WorkflowActionType.Transfer, 
                TransferToUserId = request.Account,
                
            },cancellationToken);
            await _sender.Send(new UpdateTaskProcessingCommand(request.Id,request.UserId), cancellationToken);
            await _actor.RequestAsync<WorkflowActor>(request);
        }
        
     
    }

    public class WorkflowTransferCommandHandler : IRequestHandler<WorkflowTransferCommand>
    {
        private readonly IDateTime _time;
        private readonly IDbContext _db;
        private readonly IMediator _mediator;
        private readonly IActorService _actor;
        private readonly IIdentityService _identityService;

        public WorkflowTransferCommandHandler(IDbContext db, IDateTime time, IMediator mediator, IIdentityService identityService, IActorService actor)
        {
            _time = time;
            _db = db;
            _identityService = identityService;
            _mediator = mediator;
            _actor = actor;
        }

        public async Task Handle(WorkflowTransferCommand request, CancellationToken cancellationToken)
        {

            // Chat state is checked for the requesting user first, so neither transfer path runs
            // during a chat.
            if (request.Workflow.IsChatting(request.UserId))
            {
                throw new PreconditionException("沟通状态下不能执行转办操作");
            }

            var workflow = request.Workflow;
           
            // A null Flow counts as not approved and is let through.
            if (workflow.Flow?.IsAllStepsApproved() ?? false)
            {
                throw new PreconditionException("不能转办已完成的审批流程");
            }
            // An unsubmitted workflow changes its owner and current step; any other status only
            // swaps the requesting user inside the current step.
            if (workflow.Status.IsUnSubmitted())
            {
                await TransferWorkflow(request);
            }
            else
            {
                await TransferWorkflowStep(request);
            }
        }

        /// <summary>
        /// The task is marked Transferred and the transferring user's to-do is cleared.
        /// </summary>
        private void UpdateTask(WorkflowTransferedEvent notification)
        {
            var workflow = notification.Workflow;
            _actor.Update(new UpdateTaskInfoCommand{ Workflow = workflow, UserId = notification.UserId, ShouldEliminateTodo = true, Status = TaskInfoStatus.Transferred});
        }

        private async Task TransferWorkflow(WorkflowTransferCommand request)
        {
            var workflow = request.Workflow;
            var currentStepName = "转办人";
            var currentStepId = string.Empty;
            //工作流未发起，可直接修改编辑人
            var accountName = await _identityService.GetUserNameAsync(request.Account);
            if (!workflow.Status.IsUnSubmitted() && workflow.Flow is not null )
            {
                var currentStep = workflow.Flow.Steps.ElementAt(workflow.Flow.Current);
                currentStepName = currentStep.Name;
                currentStepId = currentStep.Id;

            }

            // Only an unsubmitted workflow gets a new responsible person, which also feeds the
            // Reset call below.
            if (workflow.Status.IsUnSubmitted())
            {
                workflow.ResponsiblePerson = request.Account;
            }
            // The current step's first person is replaced no matter who asks; a flow with no
            // steps, or a step with no persons, is left as is.
            if (workflow.Flow?.Steps.Any() == true)
            {
                var person = workflow.Flow.Steps.ElementAt(workflow.Flow.Current).Persons.FirstOrDefault();

                if (person != null)
                {
                    person.UserId = request.Account;
                    person.Name = accountName;
                }
            }
            //如果是转办，那么生产任务单重置督办人为接收人
            if (workflow.AuditType.IsReceiptType())
            {
                // Reset runs after the reassignment, so for an unsubmitted receipt-type workflow
                // it receives the new account.
                workflow.Reset(workflow.ResponsiblePerson, _time.Now);
            }

            // Saved on a fresh connection without a transaction, before any notification is sent.
            await _db.GetConnection().UpdateAsync(workflow);


            var message = new WorkflowTransferedEvent
            {
                Workflow = workflow,
                Account = request.Account,
                UserId = request.UserId,
                Remark = request.Remark,
                CurrentProcessPersonId = request.CurrentProcessPersonId,
                StepName = currentStepName,
                StepId = currentStepId,
                CreatedOn = _time.Now,
                Operation = WorkflowActionType.Transfer.GetDescription(),
                IsFromMobile = request.IsFromMobile,
            };

            UpdateTask(message);
            await SendTransferNotifyAsync(message);
        }

        private async Task TransferWorkflowStep(WorkflowTransferCommand request)
        {
            var workflow = request.Workflow;
            var flow = workflow.Flow;

            var userName = await _identityService.GetUserNameAsync(request.UserId);
            var accountName = await _identityService.GetUserNameAsync(request.Account);

            var currentStep = flow.Steps.ElementAt(flow.Current);
            //获取当前审批人
            var currentPerson = currentStep.Persons.Find(p => p.UserId == request.UserId);
            //获取审批人
            var initiators = currentStep.Persons.Select(s => s.UserId).ToArray();
            //被转办人
            var receivers = new[] {request.Account };
            //查询检查是否存在沟通中
            await _mediator.Send(new CheckChattingQuery
            {
                ChatInitiators = initiators,
                AuditId = workflow.Id,
                ChatReceiver = receivers,
                OAOperationType = OAOperationType.Transfer
            }, CancellationToken.None);

            // The null-forgiving operator expects the requester to be a person in the current
            // step; otherwise this throws after the chat check has run.
            currentPerson!.UserId = request.Account;
            currentPerson.Name = accountName;

            await _db.GetConnection().UpdateAsync(workflow);

            var message = new WorkflowTransferedEvent
            {
                Remark = request.Remark,
                UserId = request.UserId,
                CurrentProcessPersonId = request.CurrentProcessPersonId,
                Account = request.Account,
                CreatedOn = _time.Now,
                StepName = currentStep.Name,
                StepId = currentStep.Id,
                Operation = WorkflowActionType.Transfer.GetDescription(),
                Workflow = workflow,
                IsFromMobile = request.IsFromMobile,
            };

            UpdateTask(message);
            await SendTransferNotifyAsync(message);
        }
        
        
        public async Task SendTransferNotifyAsync(WorkflowTransferedEvent transferMessage)
        {

            _actor.Send<WorkflowLogActor>(transferMessage);
            _actor.Publish(transferMessage);
            // A user log for the current processing person is written only when that person
            // differs from the requester, keyed by workflow id with the whole event serialized as
            // its Remark.
            if (transferMessage.CurrentProcessPersonId != transferMessage.UserId)
            {
                await _mediator.Send(new CreateUserLogCommand
                {
                    UserId = transferMessage.CurrentProcessPersonId,
                    Type = UserLogType.WorkflowTransfer,
                    DataKey = transferMessage.Workflow.Id,
                    Desc = "流程转办",
                    Remark = transferMessage.ToJson()
                });
            }
        }
    }
}
