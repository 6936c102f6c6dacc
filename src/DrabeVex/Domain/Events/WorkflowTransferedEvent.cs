using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 节点处理流程的转批事件，提交给经办人，审批人...等。
/// </summary>
public class WorkflowTransferedEvent : IntegrationEvent, IActorHash, IHashable
{
    /// <summary>
    /// 审批，提供<see cref="AuditInfo.Id"/>，用于消息分发串号。
    /// </summary>
    public AuditInfo Workflow { get; set; } = null!;


    /// <summary>
    /// 用户账号，转授权人 <see cref="TransferDelegData.Account"/>。
    /// </summary>
    public string? Account { get; set; }


    /// <summary>
    /// 审批意见 <see cref="WorkflowHandler.Remark"/> or <see cref="TransferDelegData.Remark"/>。
    /// </summary>
    public string? Remark { get; set; }


    /// <summary>
    /// "转申"人的账号。 <see cref="TransferPersonData.Account"/>。
    /// </summary>
    public string UserId { get; set; } = null!;
    /// <summary>
    /// 当前主办人账号。
    /// </summary>
    public string? CurrentProcessPersonId { get; set; }

    /// <summary>
    /// 事件的生成时间。
    /// </summary>
    public DateTime CreatedOn { get; set; }


    /// <summary>
    /// 节点名称 <see cref="WorkflowHandler.StepName"/> 或者 <see cref="WorkflowStepLog.StepName"/>.
    /// </summary>
    public string? StepName { get; set; }


    /// <summary>
    /// 节点 ID <see cref="WorkflowHandler.StepId"/> 或者 <see cref="WorkflowStepLog.StepId"/>..
    /// </summary>
    public string? StepId { get; set; }


    /// <summary>
    /// 审批操作 <see cref="WorkflowHandler.Operation"/>。
    /// </summary>
    public string? Operation { get; set; }


    /// <summary>
    /// 是否来自移动端操作。
    /// </summary>
    public bool IsFromMobile { get; set; }


    /// <summary>
    /// 实现了<seealso cref="IActorHash"/>接口。避免Actor紅點通知串號。
    /// </summary>
    /// <returns><see cref="AuditInfo.Id"/>.</returns>
    public string HashBy()
    {
        // Routes by approval ID, not by the transfer target Account. Workflow must be set first.
        return Workflow.Id;
    }
}
