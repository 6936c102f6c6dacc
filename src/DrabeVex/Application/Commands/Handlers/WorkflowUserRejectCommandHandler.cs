/*
 * Rejects a workflow either back to its start or to a chosen step. A user's own reject is refused
 * while they are chatting, while a system reject first cancels every started chat on the audit.
 * For a reject to start, a fresh copy of the audit is archived under a new id with the rejecting
 * person marked Reject. Tags are then upserted and Reject rewinds steps, saves the audit and sends
 * log, event and task-info messages. The archive id ties the rejected event to that archived copy.
 */
using DrabeVex.Domain.Events;
using DrabeVex.Models;
using DrabeVex.Actors;

namespace DrabeVex.Application.Commands.Handlers;

public class WorkflowUserRejectCommandHandler : IRequestHandler<WorkflowUserRejectCommand>
{
    private readonly IDbContext _db;

    private readonly IDateTime _time;
    private readonly IIdentityService _identityService;
    private readonly IActorService _actor;
    private readonly IMediator _sender;

    public WorkflowUserRejectCommandHandler(
        IDbContext db, IDateTime time, IIdentityService identityService, IMediator sender, IActorService actor)
    {
        _db = db;
        _time = time;
        _actor = actor;
        _sender = sender;
        _identityService = identityService;
    }


    public async Task Handle(WorkflowUserRejectCommand request, CancellationToken cancellationToken)
    {
        if (request.Workflow.IsChatting(request.UserId))
        {
            if (request.SystemReject == false)
                throw new PreconditionException("沟通状态下不能执行驳回操作");

            // Only sessions for this audit in the Started state are cancelled, each on behalf of
            // the user who created it.
            var sessions = await _db.GetConnection("Default")
                .Where<ChatInfo>(chat => chat.AuditId == request.Workflow.Id && chat.Status == ChatStatus.Started)
                .QueryAsync();
            foreach (var session in sessions)
                _actor.Send(new CancelChatCommand { Id = session.Id, UserId = session.CreatedBy });
        }

        var archiveId = string.Empty;
        if (request.IsRejectToStart)
        {
            //更新审批单中的步骤为驳回
            archiveId = $"{request.Workflow.Id}_{ObjectId.NewId()}";

            // The archive id has the form "<workflow id>_<new object id>", so each reject to start
            // gets its own archive record. The copy is loaded from the database, not taken from
            // request.Workflow, and First throws if the rejecting user is not on its current step.
            var audit = await _db.GetConnection("Default").GetAsync<AuditInfo>(request.Workflow.Id);

            audit.Flow.Steps.ElementAt(audit.Flow.Current).Persons.First(p => p.UserId == request.UserId).Status =
                WorkflowStepStatus.Reject;
            audit.Flow.Steps.ElementAt(audit.Flow.Current).Persons.First(p => p.UserId == request.UserId)
                .ProcessedOn = _time.Now;
            await _sender.Send(
                new ArchiveWorkflowCommand
                { NewAuditId = archiveId, AuditInfo = audit, CurrentUserId = request.CurrentProcessPersonId },
                cancellationToken); //归档历史_workflowId
        }


        await _sender.Send(new UpsertWorkflowTagsCommand(request.Workflow.Id, true, []));
        await Reject(request, archiveId);
    }

    private async Task Reject(WorkflowUserRejectCommand request, string archiveAuditId)
    {
        var audit = request.Workflow;
        // Rights are checked against CurrentProcessPersonId, while the event below reports
        // request.UserId as the acting user.
        var userId = request.CurrentProcessPersonId;
        var remark = request.Remark;
        var flow = audit.Flow;
        var current = flow.Current;
        var opUserName = await _identityService.GetUserNameAsync(userId);
        var workflowRejected =
            flow.Steps.ElementAt(current);

        if (flow.IsAllStepsApproved())
            throw new PreconditionException("不能驳回已完成审批的流程");


        if (request.Attachments != null)
            audit.Attachments = request.Attachments;

        if (request.Flow != null)
            audit.Flow = request.Flow;

        //获取当先正在审批的所有审批人的id
        var persons = flow.Steps.ElementAt(flow.Current).Persons
            .Where(p => !p.HasAudited() && p.UserId != userId).ToList();



        //执行审批节点的重新驳回
        if (request.IsRejectToStart)
        {
            audit.Reject(userId, _time.Now);
            audit.Reset(userId, _time.Now);
            //当为经费报销类型的单时，不给提交人非已驳回状态
            if (!audit.AuditType.IsReceiptType(true))
                audit.Receive(audit.ResponsiblePerson, _time.Now);
        }

        // A RejectToStep of 0 rewinds every step down to the first; a larger value stops the
        // rewind at that step.
        ResetAuditSteps(flow, request.RejectToStep); //重置全部步骤
        audit.Flow = flow;

        audit.Remark = string.Empty;

        //更新审批单信息，主要有驳回之后的审批步骤，以及状态
        var newM = audit.Clone();
        // Only the copy written to the database has its receipt explanation cleared; the event
        // below carries audit itself.
        if (request.IsRejectToStart)
            newM.Data.ReceiptData.ReceiptExplain = string.Empty;
        await _db.GetConnection("Default").UpdateAsync(newM);

        // A system reject reports SystemRejectStepName when it is set; otherwise, or when it is
        // null, the name of the step that was current before the rewind is used.
        var stepName = (request.SystemReject ? request.SystemRejectStepName : workflowRejected.Name) ??
                       workflowRejected.Name;
        var wfe = new WorkflowRejectedEvent
        {
            Persons = persons,
            UserId = request.UserId,
            CurrentProcessPersonId = request.CurrentProcessPersonId,
            CreatedOn = request.CreatedOn ?? _time.Now,
            DisableRejectOASend = request.DisableRejectOASend,
            StepName = stepName, //设置驳回节点是执行系统审批发送的信息
            StepId = workflowRejected.Id,
            Operation = EnumHelper.GetDescription(WorkflowActionType.Reject),
            Workflow = audit,
            Remark = remark,
            ArchiveAuditId = archiveAuditId,
            IsFromMobile = request.IsFromMobile
        };

        _actor.Send<WorkflowLogActor>(wfe);

        //当驳回步骤为从头开始时，会将当前操作归档，但发送到oa的操作日志表里会出现WorkfloId不存在
        if (request.IsRejectToStart)
        {
            var wfe2 = wfe.Clone(); //for LogActor
            wfe2.Workflow = await _db.GetConnection("Default").GetAsync<AuditInfo>(archiveAuditId); //for OA
            wfe2.ArchiveAuditId = string.Empty;
            _actor.Send<WorkflowLogActor>(wfe2);
        }

        // System rejects are published through the mediator and awaited; user rejects are
        // published through the actor service.
        if (request.SystemReject)
            await _sender.Publish(wfe);
        else
            _actor.Publish(wfe);
        _actor.Update(new UpdateTaskInfoCommand
        {
            Workflow = wfe.Workflow,
            Status = TaskInfoStatus.Processed,
            ShouldEliminateTodo = true,
            UserId = wfe.UserId,
            IsRecall = true
        });
    }

    /// <summary>
    /// Rewinds from Current to rejectToStep, stamping each visited step's EndedOn with now and
    /// returning its persons to Pending with no remark or time. For example, Current 3 with
    /// rejectToStep 1 resets steps 3, 2 and 1 and leaves Current at 1. If Current is already at or
    /// below the target, only the current step is reset and Current is unchanged.
    /// </summary>
    private void ResetAuditSteps(WorkflowSteps flow, int rejectToStep = 0)
    {
        //重置currentStep重置
        var current = flow.Current;
        var currentStep = flow.Steps.ElementAt(current);

        currentStep.EndedOn = _time.Now;

        foreach (var p in currentStep.Persons)
        {
            p.Status = WorkflowStepStatus.Pending;
            p.Remark = null;
            p.ProcessedOn = null;
        }

        //当前步骤递归到目标
        if (flow.Current > rejectToStep) //驳回步骤至指定步骤
        {
            flow.Current = current - 1;
            ResetAuditSteps(flow, rejectToStep);
        }
    }
}
