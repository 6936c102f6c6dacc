using NorvoRix.Actors;

using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 工作流节点处理流程的__审批通过__消息领域事件。
/// </summary>
/// <remarks>
/// <para>分为服务端审批完成、服务端处理未完成；由发送方提供（由系统自身接管处理）和接收方接受（系统通知第三方）的两个业务场景。
/// </para>
/// <para>该消息建议设计为<see cref="Publisher"/>发送，而非<see cref="Request{T}"/>发送。</para>
/// </remarks>
public class WorkflowApprovalledEvent : IntegrationEvent, IActorHash, IHashable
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
    public WorkflowApprovalledEvent(string userId, AuditInfo workflow, DateTime createdOn, bool isFromMobile = false)
    {
        // Every field is given by the constructor. IsFromMobile defaults to false when the caller
        // leaves it out.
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
        // Hashing by approval ID keeps all events of one approval on the same actor, so its
        // notifications are handled in sequence.
        return Workflow.Id;
    }
}
