using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 提交审批后的发送消息。
/// </summary>
public class WorkflowSubmittedEvent : IntegrationEvent, IActorHash, IHashable
{
    /// <summary>
    /// 审批。
    /// </summary>
    public AuditInfo Workflow { get; set; } = null!;


    /// <summary>
    /// 审批详情显示页面路径。
    /// </summary>
    public string? Url { get; set; }


    /// <summary>
    /// 审核人账号。
    /// </summary>
    public string UserId { get; set; } = null!;


    /// <summary>
    /// 事件生成时间。
    /// </summary>
    public DateTime CreatedOn { get; set; }


    /// <summary>
    /// 是否来自移动端操作。
    /// </summary>
    public bool IsFromMobile { get; set; }

    /// <summary>
    /// 提交申请人签署的意见。
    /// </summary>
    public string? Remark { get; set; }


    /// <summary>
    /// Routes by approval ID, so submit notifications stay in order with later events of the same
    /// approval.
    /// </summary>
    public string HashBy()
    {
        return Workflow.Id;
    }
}
