using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 节点处理流程的退回事件，提交给所有审批人，发起者和审批抄送人。
/// </summary>
public class WorkflowRejectedEvent : IntegrationEvent, IActorHash, IHashable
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
    /// 当前处理人账号。
    /// </summary>
    public string? CurrentProcessPersonId { get; set; }
    /// <summary>
    /// 是否禁用了驳回后向流程发起人单独推送 OA 消息。
    /// </summary>
    public bool DisableRejectOASend { get; set; }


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
    /// 是否来自移动端操作。
    /// </summary>
    public bool IsFromMobile { get; set; }


    /// <summary>
    /// 是否是局部驳回。
    /// </summary>
    /// <remarks>如果是首次驳回，则表达为整体驳回。否则为局部驳回。</remarks>
    public bool IsPartialReject => Workflow.Flow.Current > 0;


    /// <summary>
    /// 驳回后要重启审批审批，新生成的审批 ID。
    /// </summary>
    /// <remarks>空值表达不存在新的审批记录，即，完全驳回。</remarks>
    public string? ArchiveAuditId { get; set; }


    /// <summary>
    /// 参与节点审批事务的相关人。
    /// </summary>
    public IEnumerable<HandlerPerson> Persons { get; set; } = null!;


    /// <summary>
    /// 实现了<seealso cref="IActorHash"/>接口。避免Actor紅點通知串號。
    /// </summary>
    /// <returns><see cref="AuditInfo.Id"/>.</returns>
    public string HashBy()
    {
        // Routes by approval ID, like the other workflow events. Workflow must be non-null, and
        // IsPartialReject also reads Workflow.Flow, so that must be set too.
        return Workflow.Id;
    }
}
