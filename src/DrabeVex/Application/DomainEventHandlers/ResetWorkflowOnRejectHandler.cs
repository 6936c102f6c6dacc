/*
 * Reacts to a workflow rejection by recalling the task of each person listed on the event, then
 * takes one of two paths. A partial reject republishes a WorkflowStepToApproveEvent so the current
 * step's approvers are notified again. A full reject sends the work back to the workflow's
 * responsible person: a new to-do, an optional OA task or email, a user message and a pending task
 * are created. Every step is a mediator Send or Publish, awaited in order, so each record exists
 * before the next step runs.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;

namespace DrabeVex.Application.DomainEventHandlers;

public class ResetWorkflowOnRejectHandler : INotificationHandler<WorkflowRejectedEvent>
{
    private readonly IMediator _sender;
    private readonly IIdentityService _identityService;
    private readonly IDateTime _time;

    public ResetWorkflowOnRejectHandler(
        IMediator mediator, IDateTime time,
        IIdentityService identityService)
    {
        _sender = mediator;
        _time = time;
        _identityService = identityService;
    }

    public async Task Handle(WorkflowRejectedEvent notification, CancellationToken cancellationToken)
    {
        // IsPartialReject is the only switch between the two paths; both paths start with the same
        // per-person recall.
        if (notification.IsPartialReject)
        {
            await RecallPartialAndResetTasks(notification);
        }
        else
        {
            await RecallAllTasks(notification);
        }
    }

    private async Task RecallPartialAndResetTasks(WorkflowRejectedEvent request)
    {
        foreach (var person in request.Persons)
        {
            // Each listed person's task is marked Abandoned, deleted and recalled, and its to-do
            // is eliminated, so stale approval items disappear before anything new is created.
            await _sender.Send(new UpdateTaskInfoCommand
            {
                Workflow = request.Workflow, UserId = person.UserId,
                ShouldEliminateTodo = true,
                Status = TaskInfoStatus.Abandoned, IsDeleted = true, IsRecall = true
            });
        }

        // The republished event makes NotifyWorkflowStepPersonHandler rebuild to-dos for the
        // current step; it passes request.UserId, so approvers with that id are auto-approved or
        // skipped there.
        var wfSubmitEvt = new WorkflowStepToApproveEvent(request.UserId, request.Workflow, _time.Now,
            request.IsFromMobile);
        await _sender.Publish(wfSubmitEvt);
    }

    private async Task RecallAllTasks(WorkflowRejectedEvent request)
    {
        foreach (var person in request.Persons)
        {
            await _sender.Send(new UpdateTaskInfoCommand
            {
                Workflow = request.Workflow, UserId = person.UserId,
                Status = TaskInfoStatus.Abandoned,
                ShouldEliminateTodo = true,
                IsDeleted = true, IsRecall = true
            });
        }

        var workflow = request.Workflow;
        var responsiblePersonId = workflow.ResponsiblePerson;
        var responsiblePerson = await _identityService.GetUserAsync(responsiblePersonId);
        var rejectUser = await _identityService.GetUserAsync(request.CurrentProcessPersonId);
        var isShouldSendOA = !request.DisableRejectOASend && workflow.AuditType.ShouldSendOAOnRejected();
        // The id is fetched before the to-do is built so the same value can link the pending task
        // created at the end of this method.
        var todoId = await _sender.Send(new GetNewCodeQuery());
        // The roles are swapped on purpose: the to-do belongs to the workflow's responsible
        // person, while the ResponsiblePerson fields name the user who rejected it.
        var todoCommand = new CreateTodoInfoCommand
        {
            Id = todoId,
            Status = isShouldSendOA ? TodoStatus.ToDo : TodoStatus.Processing,
            Type = workflow.AuditType, Name = workflow.Title,
            DataKey = workflow.DataKey, FromType = TodoFromType.Reject,
            Remark = request.Remark,
            UserId = responsiblePersonId, UserName = responsiblePerson.Name,
            ResponsiblePersonId = rejectUser.UserId,
            ResponsiblePersonName = rejectUser.Name,
            WorkflowTitle = workflow.Title, AuditId = workflow.Id,
            Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id),
            TargetEndTime = workflow.GetTargetEndTime()
        };
        var todo = await _sender.Send(todoCommand);

        // 若为回执流程有重新配置需求，将驳回到通知阅知人
        if (workflow.AuditType.IsReceiptType(true))
        {
            // Receipt types get a second, copied to-do of the receive type with a fresh id and
            // status Done, and its OA task is always sent, whatever isShouldSendOA says;
            // ClearReceiveTodo in SubmitHandler later finds it by this type and status.
            var receiveTodo = todoCommand.FastMapTo<CreateTodoInfoCommand>();
            receiveTodo.Id = await _sender.Send(new GetNewCodeQuery());
            receiveTodo.Type = workflow.AuditType.GetReceiveType();
            receiveTodo.Status = TodoStatus.Done;
            await _sender.Send(receiveTodo);
            await _sender.Send(new CreateOATaskCommand(responsiblePersonId, receiveTodo.Id, workflow.Id));
        }
        else
        {
            if (todo.Status == TodoStatus.ToDo)
            {
                if (todo.TargetEndTime.ShouldSendTodo(_time.Now))
                    await _sender.Send(new CreateOATaskCommand(workflow.ResponsiblePerson, todo.Id, workflow.Id));
            }

            if (workflow.AuditType.ShouldSendEmailOnRejected())
            {
                var taskUrl = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id);
                await _sender.Send(new SendEmailCommand(workflow.ResponsiblePerson, taskUrl, $"『{workflow.Title}』被驳回",
                    $"您提交的『{workflow.Title}』被驳回", ""));
            }
        }

        // Every full reject also messages the responsible person; Data carries the workflow id,
        // its type and IsReject so a client can open the right page.
        await _sender.Send(new CreateUserMessageCommand()
        {
            CurrentUserId = request.UserId,
            Title = $"{workflow.AuditType.GetDescription()}审批『{workflow.Title}』被驳回",
            Content = $"您提交的『{workflow.Title}』被驳回",
            Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id),
            UserIds = new[] {responsiblePersonId}, Type = MessageType.Workflow, Remark = "审批流程被驳回",
            Data = new {Id = workflow.Id, AuditType = workflow.AuditType, IsReject = true}.ToJson()
        });

        await _sender.Send(new CreateTaskInfoCommand()
        {
            Workflow = workflow, TodoId = todoId, UserId = responsiblePersonId,
            Type = workflow.AuditType.GetTaskType(), Status = TaskInfoStatus.Pending,
            Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id)
        });
    }
}
