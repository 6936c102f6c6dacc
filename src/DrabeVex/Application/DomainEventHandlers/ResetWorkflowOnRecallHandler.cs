using DrabeVex.Application.Commands;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;

namespace DrabeVex.Application.DomainEventHandlers
{
    public class ResetWorkflowOnRecallHandler : INotificationHandler<WorkflowRecalledEvent>
    {
        private readonly ISender _sender;
        private readonly IDateTime _time;

        private readonly IIdentityService _identityService;

        public ResetWorkflowOnRecallHandler(ISender mediator, IIdentityService identityService, IDateTime time)
        {
            _sender = mediator;
            _identityService = identityService;
            _time = time;
        }

        /// <summary>
        /// 工作流撤销后的事件处理，将待办置为完成并设置为已撤回
        /// 新建『草稿箱』待办
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task Handle(WorkflowRecalledEvent notification, CancellationToken cancellationToken)
        {
            await RecallTasks(notification);
        }

        // 删除任务
        private async Task RecallTasks(WorkflowRecalledEvent request)
        {
            // Tasks are updated one person at a time, awaiting each before the next.
            var handlerPersons = request.Persons;
            var workflow = request.Workflow;
            foreach (var person in handlerPersons)
            {
                await _sender.Send(new UpdateTaskInfoCommand
                {
                    Workflow = request.Workflow,
                    UserId = person.UserId,
                    Status = TaskInfoStatus.Abandoned,
                    ShouldEliminateTodo = true,
                    IsDeleted = true,
                    IsRecall = true
                });
            }

            // 重新新建自己的待办
            var responsiblePersonId = workflow.ResponsiblePerson;
            var responsiblePersonName = await _identityService.GetUserNameAsync(responsiblePersonId);

            // The target end time goes on the new to-do and later decides whether it is pushed.
            var targetEndTime = workflow.GetTargetEndTime();
            // Receipt types go back as ToDo and other types as Processing. Only ToDo to-dos can
            // be pushed on below.
            var isReceipt = workflow.AuditType.IsReceiptType(true);
            // Owner and responsible person are both the workflow's responsible person, and the
            // link opens the task to-do page rather than a read page.
            var todo = await _sender.Send(new CreateTodoInfoCommand
            {
                Status = isReceipt ? TodoStatus.ToDo : TodoStatus.Processing,
                Type = workflow.AuditType,
                Name = workflow.GetDataTitle(),
                WorkflowTitle = workflow.Title,
                AuditId = workflow.Id,
                DataKey = workflow.DataKey,
                FromType = TodoFromType.Recall,
                UserId = responsiblePersonId,
                UserName = responsiblePersonName,
                ResponsiblePersonId = responsiblePersonId,
                ResponsiblePersonName = responsiblePersonName,
                Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id),
                TargetEndTime = targetEndTime
            });

            // 新增我的任务
            await _sender.Send(new CreateTaskInfoCommand
            {
                Workflow = workflow,
                UserId = workflow.ResponsiblePerson,
                Type = workflow.AuditType.GetTaskType(),
                TodoId = todo.Id,
                Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id)
            });
            // The to-do is pushed only when it is ToDo and ShouldSendTodo allows it for its
            // target end time at the current time.
            if (todo.Status == TodoStatus.ToDo && todo.TargetEndTime.ShouldSendTodo(_time.Now))
            {
                // The task is created before this step, so a to-do that is not pushed still has
                // its task.
                await _sender.Send(new CreateOATaskCommand(workflow.ResponsiblePerson, todo.Id,
                    workflow.Id));
            }
        }
    }
}
