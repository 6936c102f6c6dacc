using NodaTime;

namespace DrabeVex.Models;

/// <summary>
/// One to-do row as shown to the assignee, including transfer details.
/// </summary>
public class TodoModel
{
    /// <summary>
    /// 待办 ID
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// 项目名称
    /// </summary>
    public string ProjectTitle { get; set; }

    /// <summary>
    /// 目标完成时间
    /// </summary>
    public LocalDate TargetEndTime { get; set; }

    /// <summary>
    /// 任务来源
    /// </summary>
    public string FromSource { get; set; }

    /// <summary>
    /// 指令人
    /// </summary>
    public string Assigner { get; set; }

    /// <summary>
    /// 转交人
    /// </summary>
    public string TransferUser { get; set; }

    /// <summary>
    /// 转交备注
    /// </summary>
    public string TransferRemark { get; set; }

    /// <summary>
    /// Secret marker, as on the other project and task models.
    /// </summary>
    public bool IsSecret { get; set; }
}
