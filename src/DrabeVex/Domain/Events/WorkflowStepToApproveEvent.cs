using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 工作流节点处理流程的__待处理__消息领域事件，包括待办、未读、已读消息。
/// </summary>
/// <remarks>
/// <para>分为服务端审批完成、服务端处理未完成；由发送方提供（由系统自身接管处理）和接收方接受（系统通知第三方）的两个业务场景。
/// </para>
/// <para>该消息建议设计为<see cref="Publisher"/>发送，而非<see cref="Request{T}"/>发送。</para>
/// </remarks>
public class WorkflowStepToApproveEvent : IntegrationEvent, IActorHash, IHashable
{
    /// <summary>
    /// 用户的账号。
    /// </summary>
    public string UserId { get; set; }


    /// <summary>
    /// 审批。
    /// </summary>
    public AuditInfo Workflow { get; set; }


    /// <summary>
    /// 数据创建时间。
    /// </summary>
    public DateTime CreatedOn { get; set; }


    /// <summary>
    /// 是否来自移动端操作。
    /// </summary>
    public bool IsFromMobile { get; set; }


    /// <summary>
    /// 创建事件的构造函数。
    /// </summary>
    /// <param name="userId">收件人，用户账号。</param>
    /// <param name="workflow">审批。</param>
    /// <param name="createdOn">数据创建时间。</param>
    /// <param name="isFromMobile">是否来自移动端操作</param>
    public WorkflowStepToApproveEvent(string userId, AuditInfo workflow, DateTime createdOn, bool isFromMobile = false)
    {
        // IsFromMobile defaults to false. Callers from the mobile client must pass true
        // explicitly.
        UserId = userId;
        Workflow = workflow;
        CreatedOn = createdOn;
        IsFromMobile = isFromMobile;
    }
    /// <summary>
    /// 实现了<seealso cref="IActorHash"/>接口。避免Actor紅點通知串號。
    /// </summary>
    /// <returns><see cref="AuditInfo.Id"/>.</returns>
    public string HashBy()
    {
        // Uses the approval ID, not UserId, as the routing key. All recipients of one approval
        // then go through the same actor.
        return Workflow.Id;
    }
}
