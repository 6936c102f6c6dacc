using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 节点处理流程的审批事件。
/// </summary>
public class WorkflowUserApprovalledEvent : IntegrationEvent, IActorHash, IHashable
{
    /// <summary>
    /// 审批，提供<see cref="AuditInfo.Id"/>，用于消息分发串号。
    /// </summary>
    public AuditInfo Workflow { get; set; } = null!;


    /// <summary>
    /// 数据产生时间。
    /// </summary>
    public DateTime CreatedOn { get; set; }


    /// <summary>
    /// 审核人 / 提交人 账号。 提阅人仅消息推送.
    /// </summary>
    public string UserId { get; set; } = null!;


    /// <summary>
    /// 节点名称 <see cref="WorkflowHandler.StepName"/> 或者 <see cref="WorkflowStepLog.StepName"/>.
    /// </summary>
    public string? StepName { get; set; }


    /// <summary>
    /// 节点 ID <see cref="WorkflowHandler.StepId"/> 或者 <see cref="WorkflowStepLog.StepId"/>..
    /// </summary>
    public string? StepId { get; set; }


    /// <summary>
    /// 审批意见 <see cref="WorkflowHandler.Remark"/>。
    /// </summary>
    public string? Remark { get; set; }


    /// <summary>
    /// 审批操作 <see cref="WorkflowHandler.Operation"/>。
    /// </summary>
    public string? Operation { get; set; }


    /// <summary>
    /// 是否采用推送方式处理。
    /// </summary>
    public bool IsCascade { get; set; }


    /// <summary>
    /// 是否来自移动端操作。
    /// </summary>
    public bool IsFromMobile { get; set; }

    /// <summary>
    /// 是否直接结束流程。
    /// </summary>
    public bool IsDirectEndFlow { get; set; }

    /// <summary>
    /// 实现了<seealso cref="IActorHash"/>接口。避免Actor紅點通知串號。
    /// </summary>
    /// <returns><see cref="AuditInfo.Id"/>.</returns>
    public string HashBy()
    {
        // Routes by approval ID. Workflow must be assigned, because the null! default is not
        // checked.
        return Workflow.Id;
    }
}
