using DrabeVex.Services;
using NodaTime;
using NorvoRix.Actors;

using DrabeVex.Application.Interfaces;

using Proto.Router;

namespace DrabeVex.Application.Commands;

public class BatchScheduleProjectCommand : IRequest, IActorHash, ICurrentUserId
{
    /// <inheritdoc />
    public string CurrentUserId { get; set; }

    /// <summary>
    /// 项目PUid
    /// </summary>
    public string ProjectPuid { get; set; }

    /// <summary>
    /// 调度数据
    /// </summary>
    public List<ScheduleDataModel> ScheduleData { get; set; }

    /// <inheritdoc />
    public string HashBy()
    {
        // Routes by project puid, so batches for one project are handled one after another on the
        // same actor.
        return ProjectPuid;
    }
}

/// <summary>
/// 调度数据
/// </summary>
public record ScheduleDataModel
{
    /// <summary>
    /// 序号
    /// </summary>
    public string No { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 调度人
    /// </summary>
    public string ScheduleAccount { get; set; }

    /// <summary>
    /// 截止日期
    /// </summary>
    public LocalDate? TargetEndTime { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// 该数据的Hash值
    /// </summary>
    public string Hash => ($"{ScheduleAccount}_{TargetEndTime.ToDateString("yyyy-MM-dd")}_{Title}").MD5Encrypt("x2");
}
