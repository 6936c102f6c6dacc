using System.ComponentModel;

using NorvoRix.Actors;

using DrabeVex.Events;

using Proto.Router;


namespace DrabeVex.Domain.Events;



/// <summary>
/// 沟通消息的回复事件。
/// </summary>
/// <remarks>
/// <para>该消息建議設計爲<see cref="Publisher"/>發送，而非<see cref="Request{T}"/>發送。</para>
/// </remarks>
public class ChatRepliedEvent(string userId, ChatInfo chat, DateTime createdOn, int approvalLogId, bool isFromMobile = false) : IntegrationEvent, IActorHash, IHashable
{
    /// <summary>
    /// 用户的账号，受益人。
    /// </summary>
    public string UserId { get; set; } = userId;


    /// <summary>
    /// 沟通信息详情。
    /// </summary>
    public ChatInfo ChatInfo { get; set; } = chat;


    /// <summary>
    /// 数据创建时间。
    /// </summary>
    public DateTime CreatedOn { get; set; } = createdOn;


    /// <summary>
    /// 是否来自移动端操作。
    /// </summary>
    public bool IsFromMobile { get; set; } = isFromMobile;

    /// <summary>
    /// 沟通的审批历史 ID。
    /// </summary>
    [Description("沟通的审批历史 ID")]
    public int WorkflowLogId { get; set; } = approvalLogId;


    /// <summary>
    /// Routes by audit ID, so all chat events for one approval reach the same actor in order.
    /// Throws if ChatInfo is null.
    /// </summary>
    public string HashBy()
    {
        return ChatInfo.AuditId;
    }
}
