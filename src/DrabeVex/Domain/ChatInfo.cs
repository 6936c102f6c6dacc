/*
 * Models a chat room for one approval step, with its messages held in Data. Members marked
 * Write(false) are derived or filled in memory. The methods all read the message list:
 * InitAtPersons must be called before AtPersons holds anything. IsDone checks that everyone the
 * creator mentioned has posted. CheckReceiverPersonsIsChatting compares, per user, how often they
 * were mentioned in initiating messages against how often they replied.
 */
using System.ComponentModel;

using Dapper.Smoothie;

using DrabeVex.Data;

namespace DrabeVex.Domain;

/// <summary>
/// 沟通信息
/// </summary>
public class ChatInfo : EntityBase
{
    /// <summary>
    /// 聊天室 ID
    /// </summary>
    [ExplicitKey]
    [Description("聊天室 ID")]
    public string Id { get; set; }

    /// <summary>
    /// 审批节点
    /// </summary>
    [Description("审批节点")]
    public int Step { get; set; }

    /// <summary>
    /// 审批节点名称
    /// </summary>
    [Description("审批节点名称")]
    public string StepName { get; set; }

    /// <summary>
    /// 沟通主题
    /// </summary>
    [Description("沟通主题")]
    public string Title { get; set; }

    /// <summary>
    /// 审批流 ID
    /// </summary>
    [Description("审批流 ID")]
    public string AuditId { get; set; }

    /// <summary>
    /// 沟通状态
    /// </summary>
    [Description("沟通状态")]
    public ChatStatus Status { get; set; }

    /// <summary>
    /// 沟通人姓名
    /// </summary>
    [Description("沟通人姓名")]
    public string CreatedByName { get; set; }

    /// <summary>
    /// 沟通信息
    /// </summary>
    [Description("沟通信息")]
    public ChatData Data { get; set; } = new();

    /// <summary>
    /// 最新的消息
    /// </summary>
    [Write(false)]
    [Description("最新的消息")]
    public ChatMessage LatestMessage => Data.Messages.OrderByDescending(m => m.CreatedOn).FirstOrDefault();

    /// <summary>
    /// 被沟通人
    /// </summary>
    [Write(false)]
    [Description("被沟通人")]
    public List<PersonItem> AtPersons { get; private set; } = new();

    /// <summary>
    /// 新增的被沟通人
    /// </summary>
    [Write(false)]
    [Description("新增的被沟通人")]
    public List<PersonItem> NewAtPersons { get; set; }

    /// <summary>
    /// 初始化被沟通人
    /// </summary>
    public void InitAtPersons()
    {
        List<PersonItem> persons = [];
        // Only messages sent by the creator (CreatedBy) contribute mentions; people mentioned by
        // anyone else are ignored here.
        IEnumerable<ChatMessage> messages = Data.Messages.Where(m => m.SenderId == CreatedBy);
        foreach (ChatMessage messageItem in messages)
        {
            persons.AddRange(messageItem.AtPersons);
        }

        // Duplicates across messages collapse through PersonItemComparer, and the list is replaced
        // rather than appended to, so calling this again gives the same result; no creator
        // messages gives an empty list.
        AtPersons = persons.Distinct(new PersonItemComparer()).ToList();
    }

    /// <summary>
    /// 是否已经完成沟通
    /// </summary>
    public bool IsDone()
    {
        // An empty chat must be reported as not done, since All over the empty user list below
        // would otherwise return true.
        if (Data.Messages.Count == 0)
        {
            return false;
        }

        List<string> users = [];
        IEnumerable<ChatMessage> messages = Data.Messages.Where(m => m.SenderId == CreatedBy);
        foreach (ChatMessage messageItem in messages)
        {
            users.AddRange(messageItem.AtPersons.Select(p => p.UserId));
        }

        users = users.Distinct().ToList();
        // Example: the creator mentions A and B, and only A has sent a message, so B finds no
        // match and the result is false. If the creator mentioned nobody but messages exist, All
        // on the empty list returns true.
        return users.All(p => Data.Messages.Any(m => m.SenderId == p));
    }

    /// <summary>
    /// 检查被沟通人是否已经发起沟通
    /// </summary>
    public List<string> CheckReceiverPersonsIsChatting(string[] atUserIds)
    {
        var result = new List<string>();
        // Chats in any status other than Started return an empty list.
        if (Status == ChatStatus.Started)
        {
            List<ChatMessage> chatMessages = Data.Messages;
            List<PersonItem> initiateAtPersons = new();
            // Mentions come from every Initiate message whatever its sender, and duplicates are
            // kept because the counts are compared below.
            var initiateAtPersonsList = chatMessages.Where(p => p.ChatType == ChatType.Initiate).Select(p => p.AtPersons);
            foreach (var atPersons in initiateAtPersonsList)
            {
                foreach (var atPerson in atPersons)
                {
                    initiateAtPersons.Add(atPerson);
                }
            }

            // Reply senders also keep duplicates, one entry per reply.
            var replyAtPersons = chatMessages.Where(p => p.ChatType == ChatType.Reply).Select(p => p.SenderId).ToList();
            foreach (var user in atUserIds)
            {
                var atCounts = initiateAtPersons.Where(p => p.UserId.Equals(user));
                var replyCount = replyAtPersons.Where(p => p.Equals(user));
                // Example: a user mentioned in two Initiate messages who replied once gives 2 != 1
                // and is reported; mentioned once and replied once is not. A user never mentioned
                // and never replying gives 0 == 0 and is not reported.
                if (atCounts.Count() != replyCount.Count())
                {
                    result.Add(user);
                }
            }
        }

        // The list follows the order of atUserIds and repeats a user who appears there more than
        // once.
        return result;
    }
}

/// <summary>
/// 沟通信息
/// </summary>
public class ChatData
{
    /// <summary>
    /// 沟通详情
    /// </summary>
    [Description("沟通详情")]
    public List<ChatMessage> Messages { get; set; } = new();
}

/// <summary>
/// 沟通消息
/// </summary>
public class ChatMessage
{
    /// <summary>
    /// 消息
    /// </summary>
    [Description("消息")]
    public string Message { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    [Description("创建时间")]
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// 发送人账号
    /// </summary>
    [Description("发送人账号")]
    public string SenderId { get; set; }

    /// <summary>
    /// 发送人姓名
    /// </summary>
    [Description("发送人姓名")]
    public string SenderName { get; set; }

    /// <summary>
    /// 当前沟通人列表
    /// </summary>
    [Description("当前沟通人列表")]
    public List<PersonItem> AtPersons { get; set; } = new();

    /// <summary>
    /// 沟通类型
    /// </summary>
    [Description("沟通类型")]
    public ChatType ChatType { get; set; } = ChatType.Initiate;
}
