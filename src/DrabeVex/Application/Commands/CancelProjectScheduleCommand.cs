using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Carries the project, the remark, the causing workflow step and the delete flag for cancelling a
/// schedule.
/// </summary>
public class CancelProjectScheduleCommand : IRequest, ICurrentUserId
{
    /// <inheritdoc />
    public string CurrentUserId { get; set; }

    /// <summary>
    /// 项目PUid
    /// </summary>
    public string ProjectPuid { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; }

    /// <summary>
    /// 催办事件环节Id
    /// </summary>
    public string CausingWorkflowId { get; set; }

    ///<summary>Whether this schedule is deleted.</summary>
    public bool IsDelete { get; set; }
}
