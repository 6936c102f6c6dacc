using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers;

public class SendConnectTodoHandler : IRequestHandler<SendConnectTodoCommand>
{
    private readonly ISender _sender;
    private readonly IIdentityService _identityService;
    /// <summary>
    /// Supplies the clock for both the OA due check and the ModifiedOn stamp on superseded tasks.
    /// </summary>
    private readonly IDateTime _time;
    private readonly ILogger<SendConnectTodoHandler> _logger;

    private readonly IDbContext _db;

    public SendConnectTodoHandler(ILogger<SendConnectTodoHandler> logger, IDbContext db, IDateTime time, ISender sender,
        IIdentityService identityService)
    {
        _sender = sender;
        _time = time;
        _logger = logger;
        _db = db;
        _identityService = identityService;
    }

    public async Task Handle(SendConnectTodoCommand request, CancellationToken cancellationToken)
    {
        _logger.LogInformation("收到关联回执待办发送任务: {@data}", request);
        await ResendReceiptTaskAsync(request);
        _logger.LogInformation("完成关联回执待办发送任务");
    }

    /// <summary>
    /// A null Workflow returns without logging, creating or deleting anything.
    /// </summary>
    private async Task ResendReceiptTaskAsync(SendConnectTodoCommand request)
    {
        var workflow = request.Workflow;
        if (workflow == null) return;
        var responsiblePersonId = workflow.ResponsiblePerson;
        var responsiblePerson = await _identityService.GetUserAsync(responsiblePersonId);
        // These two users fill opposite sides of the to-do: the responsible person owns it
        // (UserId, UserName), while the current processing user goes into its ResponsiblePerson
        // fields.
        var rejectUser = await _identityService.GetUserAsync(request.CurrentProcessUserId);
        // With OA sending off, the to-do is created already Done, so no OA task is pushed
        // below.
        var isShouldSendOA = !request.DisableRejectOASend && workflow.AuditType.ShouldSendOAOnRejected();
        var todoId = await _sender.Send(new GetNewCodeQuery());
        var cmd = new CreateTodoInfoCommand
        {
            Id = todoId,
            Status = isShouldSendOA ? TodoStatus.ToDo : TodoStatus.Done,
            Type = workflow.AuditType,
            Name = workflow.Title,
            DataKey = workflow.DataKey,
            FromType = request.FromType,
            Remark = request.Remark,
            UserId = responsiblePersonId,
            UserName = responsiblePerson.Name,
            ResponsiblePersonId = rejectUser.UserId,
            ResponsiblePersonName = rejectUser.Name,
            WorkflowTitle = workflow.Title,
            AuditId = workflow.Id,
            Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id),
            TargetEndTime = workflow.GetTargetEndTime()
        };

        // The check below reads the to-do returned by the create command, not the command object.
        var todo = await _sender.Send(cmd);
        // The OA task is pushed only when the to-do's target end time is due relative to the
        // current time.
        if (todo.Status == TodoStatus.ToDo && todo.TargetEndTime.ShouldSendTodo(_time.Now))
        {
            // Addressed to the approval's responsible person, carrying the new to-do's Id and the
            // approval Id.
            await _sender.Send(new CreateOATaskCommand(workflow.ResponsiblePerson, todo.Id, workflow.Id));
        }

        // The rejection e-mail goes only for rejected initiating workflows whose type sends e-mail
        // on rejection.
        if (workflow.AuditType.ShouldSendEmailOnRejected() && request.FromType == TodoFromType.Reject)
        {
            // Same page URL as the to-do and task, so the e-mail links to the approval's to-do
            // page.
            var url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id);
            await _sender.Send(new SendEmailCommand(workflow.ResponsiblePerson, url, "『" + workflow.Title + "』被驳回",
                "您提交的『" + workflow.Title + "』被驳回", ""));
        }

        // Created as Pending and not latest; its returned AuditId, Type and CreatedBy select which
        // older tasks the update below soft-deletes.
        var task = await _sender.Send(new CreateTaskInfoCommand()
        {
            Workflow = workflow,
            TodoId = todoId,
            UserId = responsiblePersonId,
            Type = workflow.AuditType.GetTaskType(),
            Status = TaskInfoStatus.Pending,
            IsLatest = false,
            Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id)
        });
        // Soft-deletes earlier tasks with the same approval, type and creator, except temporary
        // outbound cleaning tasks.
        await _db.GetConnection("Default").Where<TaskInfo>(t => t.AuditId == task.AuditId)
            .And(t => t.Id != task.Id) // 不能更新掉自己
            .And(t => t.Type == task.Type)
            .And(t => t.CreatedBy == task.CreatedBy)
            .And(t => t.AuditType != AuditType.FlowChat)
            .Set(t => t.IsDeleted, true)
            .Set(t => t.ModifiedOn, _time.Now)
            .UpdateAsync();
    }
}
