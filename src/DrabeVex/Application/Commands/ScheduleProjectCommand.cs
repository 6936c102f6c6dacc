using NodaTime;
using NorvoRix.Actors;

using FluentValidation;

using DrabeVex.Application.Interfaces;

using Proto.Router;

namespace DrabeVex.Application.Commands;

public class ScheduleProjectCommand : IRequest<string>, IActorHash, ICurrentUserId
{
    /// <summary>
    /// 项目PUid
    /// </summary>
    public string ProjectPuid { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 调度人
    /// </summary>
    public string ScheduleAccount { get; set; }

    /// <inheritdoc />
    public string CurrentUserId { get; set; }

    /// <summary>
    /// 截止日期
    /// </summary>
    public LocalDate? TargetEndTime { get; set; }

    /// <summary>
    /// 审计id（为本次调度创建审计）
    /// </summary>
    public string AuditId { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string Title { get; set; }

    /// <inheritdoc />
    public string HashBy()
    {
        // Same routing key as the batch command, so single and batch schedules for one project
        // share an actor.
        return ProjectPuid;
    }
}
