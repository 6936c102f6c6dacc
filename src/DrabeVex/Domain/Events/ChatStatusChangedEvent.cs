using NorvoRix.Actors;

using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 沟通消息的状态变更事件。
/// </summary>
/// <remarks>紅點和消息模塊消費該消息（伸縮）。
/// <para>該消息建議設計爲<see cref="Publisher"/>發送，而非<see cref="Request{T}"/>發送。</para>
/// </remarks>
public class ChatStatusChangedEvent : IntegrationEvent, IActorHash, IHashable
{
    /// <summary>
    /// 用户的账号，受益人。
    /// </summary>
    public string UserId { get; set; }


    /// <summary>
    /// 沟通信息详情。
    /// </summary>
    public ChatInfo ChatInfo { get; set; }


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
    /// <param name="chat">沟通信息详情。</param>
    /// <param name="createdOn">数据创建时间。</param>
    /// <param name="isFromMobile">是否来自移动端操作</param>
    public ChatStatusChangedEvent(string userId, ChatInfo chat, DateTime createdOn, bool isFromMobile = false)
    {
        // The constructor with no resubmitted approval ID leaves CallApprovalId null.
        UserId = userId;
        ChatInfo = chat;
        CreatedOn = createdOn;
        IsFromMobile = isFromMobile;
    }


    /// <summary>
    /// 创建事件的构造函数。
    /// </summary>
    /// <param name="userId">收件人，用户账号。</param>
    /// <param name="chat">沟通信息详情。</param>
    /// <param name="createdOn">数据创建时间。</param>
    /// <param name="callApprovalId">重提的审批 Id</param>
    /// <param name="isFromMobile">是否来自移动端操作</param>
    public ChatStatusChangedEvent(string userId, ChatInfo chat, DateTime createdOn, string callApprovalId, bool isFromMobile = false)
    {
        // Used when a resubmission happens. CallApprovalId carries the new approval's ID, and
        // UserId, ChatInfo and the other fields are the same as in the shorter constructor.
        UserId = userId;
        ChatInfo = chat;
        CreatedOn = createdOn;
        IsFromMobile = isFromMobile;
        CallApprovalId = callApprovalId;
    }

    /// <summary>
    /// 重提的审批 ID。
    /// </summary>
    public string? CallApprovalId { get; set; }


    /// <summary>
    /// 实现了<seealso cref="IActorHash"/>接口。避免Actor紅點通知串號。
    /// </summary>
    /// <returns><seealso cref="ChatInfo.AuditId"/>.</returns>
    public string HashBy()
    {
        // Routes by the chat's audit ID, not by the user. Events for one approval then share an
        // actor, so red-dot counts for different approvals do not mix. ChatInfo must be set first,
        // or this throws.
        return ChatInfo.AuditId;
    }
}
