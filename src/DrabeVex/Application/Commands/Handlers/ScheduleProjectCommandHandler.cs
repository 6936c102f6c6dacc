using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Database.Application;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// db is not copied to a field, so the primary-constructor parameter is used directly for the
/// project_schedule insert.
/// </summary>
public class ScheduleProjectCommandHandler(IIdentityService identityService, IDateTime time, IMediator mediator, IDbContext db) : IRequestHandler<ScheduleProjectCommand, string>
{
    private readonly IIdentityService _identityService = identityService;
    private readonly IMediator _mediator = mediator;
    private readonly IDateTime _time = time;

    /// <summary>
    /// Returns the workflow id produced by CreateProjectScheduleTodo.
    /// </summary>
    public async Task<string> Handle(ScheduleProjectCommand request, CancellationToken cancellationToken)
    {
        var workflowId = await CreateProjectScheduleTodo(request);

        return workflowId;
    }

    /// <summary>
    /// 项目过程调度标题规则： 14日及之前取上个月，例如 2024年03月项目过程调度（当日2024-04-04）; 15日及之后则为当月
    /// </summary>
    private string GetScheduleTitle(IProject project)
    {
        var today = NodaTime.LocalDate.FromDateTime(_time.Now);
        // PlusMonths also rolls the year back. For example, a Now on the 15th of April gives the
        // April title, while the 10th of January gives a title for December of the previous year.
        return today.Day <= 14 ? today.PlusMonths(-1).ToDateString("yyyy年MM月项目过程调度") : today.ToDateString("yyyy年MM月项目过程调度");
    }

    private async Task<string> CreateProjectScheduleTodo(ScheduleProjectCommand cmd)
    {
        // A caller-supplied AuditId is reused as the workflow id. Otherwise a new code is
        // requested.
        var workflowId = cmd.AuditId.IsNullOrWhiteSpace() ? await _mediator.Send(new GetNewCodeQuery()) : cmd.AuditId;

        var project = await _mediator.Send(new GetWorkflowProjectModelByPuidQuery { ProjectPuid = cmd.ProjectPuid });
        if (project == null)
        {
            throw new PreconditionException($"待调度的项目 {cmd.ProjectPuid} 不存在");
        }

        var auditUser = await _identityService.GetUserAsync(cmd.ScheduleAccount);

        var scheduleUser = await _identityService.GetUserAsync(cmd.CurrentUserId);

        // A blank title falls back to the month-based title.
        var title = cmd.Title.IsNullOrWhiteSpace() ? GetScheduleTitle(project) : cmd.Title;
        //创建调度待办
        var todo = await _mediator.Send(new CreateTodoInfoCommand
        {
            ResponsiblePersonId = scheduleUser.UserId,
            ResponsiblePersonName = scheduleUser.Name,
            UserId = auditUser.UserId,
            UserName = auditUser.Name,
            TargetEndTime = cmd.TargetEndTime,
            Name = title,
            AuditId = workflowId,

            WorkflowTitle = title,
            Type = AuditType.ProcessSchedule,
            FromType = TodoFromType.Schedule,
            Remark = cmd.Remark,
            Status = TodoStatus.ToDo,
            DataKey = project.Puid,
            Url = PageUrl.GetTaskTodoUrl(AuditType.ProcessSchedule, workflowId),
        });

        //创建接收待办
        var receiveTodo = await _mediator.Send(new CreateTodoInfoCommand
        {
            ResponsiblePersonId = scheduleUser.UserId,
            ResponsiblePersonName = scheduleUser.Name,
            UserId = auditUser.UserId,
            UserName = auditUser.Name,
            TargetEndTime = cmd.TargetEndTime,
            AuditId = workflowId,
            DataKey = project.Puid,
            FromType = TodoFromType.Schedule,
            Remark = cmd.Remark,

            Name = title,
            WorkflowTitle = title,
            Status = TodoStatus.Done,
            Type = AuditType.ProcessScheduleReceive,
            Url = PageUrl.GetTaskTodoUrl(AuditType.ProcessSchedule, workflowId),
        });

        // The workflow's responsible person is the assigned account, while the requesting user is
        // saved as the workflow's user.
        var data = new WorkflowData
        {
            Projects = [project.FastMapTo<IProjectModel, WorkflowProjectModel>()],
            ScheduleInfo = new ScheduleInfo
            {
                Remark = cmd.Remark,
                TargetEndTime = cmd.TargetEndTime,
                ResponsiblePersonId = auditUser.UserId,
                ResponsiblePersonName = auditUser.Name,
                ResponsibleOrgNumber = auditUser.OrgNumber,
                ResponsibleOrgName = auditUser.OrgName
            }
        };

        await _mediator.Send(new SaveCommand()
        {
            Id = workflowId,
            AuditType = AuditType.ProcessSchedule,

            UserId = scheduleUser.UserId,
            ResponsiblePerson = auditUser.UserId,
            Title = title,
            Url = todo.Url,
            Data = data
        });

        //登记过程调度（项目的调度列表、调度灯与重复调度检查读它）
        await db.GetConnection().ExecuteAsync(@"insert into project_schedule
            (project_puid, audit_id, title, status, show_status, end_on, handler_id, person_liable_id, accountability_unit_id, created_on, created_by)
            values (@Puid, @AuditId, @Title, @Status, @ShowStatus, @EndOn, @HandlerId, @PersonLiableId, @OrgNumber, @Now, @HandlerId)",
            new
            {
                project.Puid, AuditId = workflowId, Title = title, Status = ProjectStatus.ProjectPassed, ShowStatus = ProjectShowStatus.Normal,
                EndOn = cmd.TargetEndTime, HandlerId = scheduleUser.UserId, PersonLiableId = auditUser.UserId, auditUser.OrgNumber, _time.Now
            });

        //为接收待办创建OA任务
        await _mediator.Send(new CreateOATaskCommand(receiveTodo.UserId, receiveTodo.Id, workflowId));
        return workflowId;
    }
}
