using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 保存审批后的发送消息。
/// </summary>
public class WorkflowSavedEvent : IntegrationEvent, IActorHash, IHashable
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
    /// Routes by approval ID. Workflow has to be assigned before the event is routed.
    /// </summary>
    public string HashBy()
    {
        return Workflow.Id;
    }
}
