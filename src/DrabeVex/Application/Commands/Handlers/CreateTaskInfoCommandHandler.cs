using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using System.Runtime.CompilerServices;
using static System.Threading.Tasks.Task;

namespace DrabeVex.Application.Commands.Handlers;

public class CreateTaskInfoCommandHandler : IRequestHandler<CreateTaskInfoCommand, TaskInfo>
{
    private readonly IDbContext _db;
    private readonly IDateTime _time;
    private readonly IIdentityService _identityService;
    private readonly IMediator _mediator;

    public CreateTaskInfoCommandHandler(IDbContext db, IDateTime time, IIdentityService identityService, IMediator mediator)
    {
        _time = time;
        _db = db;
        _mediator = mediator;
        _identityService = identityService;
    }

    /// <summary>
    /// Delegates to CreateTask and returns the inserted task.
    /// </summary>
    public async Task<TaskInfo> Handle(CreateTaskInfoCommand request, CancellationToken cancellationToken)
    {
        var task = await CreateTask(request);
        return task;
    }

    private async Task<TaskInfo> CreateTask(CreateTaskInfoCommand notification)
    {
        // This connection loads the workflow and performs the final insert, while GetTodoInfo
        // opens a separate one.
        using var conn = _db.GetConnection();

        var workflow = notification.Workflow;
        // A workflow supplied with the command avoids loading it by AuditId.
        if (workflow == null)
        {
            workflow = await conn.GetAsync<AuditInfo>(notification.AuditId);
        }

        if (workflow == null)
        {
            throw new PreconditionException("待处理的任务单不存在");
        }

        var todo = await GetTodoInfo(workflow, notification.TodoId, notification.UserId);

        var responsiblePerson = workflow.ResponsiblePerson;

        // The name is looked up for the same ResponsiblePerson that is stored on the task.
        var responsiblePersonName = await _identityService.GetUserNameAsync(workflow.ResponsiblePerson);

        // Caller-supplied values for id, creation time and IsLatest take precedence. Otherwise a
        // new id, the current time and true are used.
        var taskId = notification.TaskId ?? await _mediator.Send(new NewIdQuery());

        // Status always starts as Pending, and Type is first derived from the workflow's audit
        // type.
        var task = new TaskInfo
        {
            Id = taskId,
            TodoId = todo.Id,
            CreatedOn = notification.CreatedOn ?? _time.Now,
            CreatedBy = notification.UserId,

            ResponsiblePerson = responsiblePerson,
            ResponsiblePersonName = responsiblePersonName,

            Type = workflow.AuditType.GetTaskType(),
            Status = TaskInfoStatus.Pending,

            AuditId = workflow.Id,
            AuditCode = workflow.Code,
            AuditType = workflow.AuditType,

            IsLatest = notification.IsLatest ?? true,
        };

        if (notification.FromSource.IsNullOrWhiteSpace())
        {
            task.FromSource = await _mediator.Send(new GetFromSourceQuery(workflow));
        }
        else
        {
            task.FromSource = notification.FromSource;
        }

        task.AuditStatus = workflow.Status;
        task.Name = todo.Type == AuditType.FlowChat ? $"回复沟通: {workflow.Title}" : workflow.Title;

        // An explicit Type overrides the one derived from the audit type. It must be applied
        // before the URL and target-date steps below, which branch on it.
        if (notification.Type.HasValue)
        {
            task.Type = notification.Type.Value;
        }

        if (task.Type == TaskInfoType.Flow)
        {
            task.Url = PageUrl.GetTaskApprovalUrl(workflow.AuditType, workflow.Id);
        }
        else if (task.Url.IsNullOrWhiteSpace())
        {
            task.Url = PageUrl.GetTaskTodoUrl(workflow.AuditType, workflow.Id);
        }

        // Target date and requirements are filled only for pending tasks of receipt-type workflows
        // that carry at least one project. Otherwise they are null and empty.
        if (task.Type == TaskInfoType.Receipt)
        {
            // The helper checks the audit type and projects again, so a Receipt task can still end
            // up with a null date and empty requirements.
            var target = GetTargetEndTimeAndTargetRequirements(workflow);
            task.TargetRequirements = target.TargetRequirements;
            task.EndTime = target.TargetEndTime;
        }

        // FlowChat tasks skip the status sync and are recorded with the FlowChat audit
        // type, not the workflow's own type.
        if (todo.Type != AuditType.FlowChat)
        {
            // The sync runs before the insert below, so it receives a task that is not yet stored.
            await SyncLatestStatus(task);
        }
        else
        {
            task.AuditType = AuditType.FlowChat;
        }

        // The inserted instance is the one returned to the caller.
        await conn.InsertAsync(task);

        return task;
    }

    private async Task<TodoInfo> GetTodoInfo(AuditInfo workflow, string todoId, string userId)
    {
        using var conn = _db.GetConnection();

        TodoInfo todo = null;
        if (todoId.IsNullOrWhiteSpace())
        {
            todo = await conn.Where<TodoInfo>(todo => todo.Type == workflow.AuditType)
                .And(todo => todo.AuditId == workflow.Id)
                .And(todo => todo.UserId == userId)
                .OrderByDescing(o => o.CreatedOn)
                .Limit(1)
                .FirstOrDefaultAsync();

            if (todo == null)
            {
                throw new PreconditionException("待办不存在，无法创建任务单");
            }

            todoId = todo.Id;
        }
        else
        {
            todo = await conn.GetAsync<TodoInfo>(todoId);
        }

        return todo;
    }

    private async Task SyncLatestStatus(TaskInfo task)
    {
        //同步TODO状态
        await _mediator.Send(new SyncTaskStatusCommand(task));
    }

    /// <summary>
    /// Returns the workflow's target end time and the first project's Target only when the audit
    /// type passes IsReceiptType(true) and Data.Projects has an entry. Otherwise it returns null
    /// and an empty string.
    /// </summary>
    private static TargetEndTimeModel GetTargetEndTimeAndTargetRequirements(AuditInfo wf)
    {
        if (wf.AuditType.IsReceiptType(true))
        {
            var project = wf.Data.Projects.FirstOrDefault();
            if (project != null)
            {
                return new TargetEndTimeModel(wf.GetTargetEndTime(), project.Target);
            }
        }

        return new TargetEndTimeModel(null, string.Empty);
    }
}

/// <summary>
/// Carries the date and requirements pair back to CreateTask, where null and empty mean no target.
/// </summary>
internal struct TargetEndTimeModel(NodaTime.LocalDate? targetEndTime, string targetRequirements)
{
    public NodaTime.LocalDate? TargetEndTime = targetEndTime;
    public string TargetRequirements = targetRequirements;
}
