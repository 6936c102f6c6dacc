/*
 * Links messages to recipients. UserMessage is the per-user row that ties a UserId to a MessageId
 * with a status. UserMessageModel reads the vw_user_messages view, which adds the message's title,
 * content, type and author beside that status. Status uses State, an alias for int, and the model
 * treats any non-zero value as read.
 */
using State = System.Int32;
using System;
using Dapper.Smoothie;
using DrabeVex.Data;

namespace DrabeVex.Domain
{
    public class UserMessage
    {
        /// <summary>
        /// 标识
        /// </summary>
        [ExplicitKey]
        public string Id { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 消息标识
        /// </summary>
        public string MessageId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public State Status { get; set; }
    }

    [Table("vw_user_messages")]
    public class UserMessageModel
    {
        public string Id { get; set; }
        public string MessageId { get; set; }
        public string UserId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public MessageContentType ContentType { get; set; }
        public string Url { get; set; }
        public MessageType Type { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? ModifiedOn { get; set; }

        /// <summary>
        /// Formatting runs through GetDisplayText on every read, so the text always follows the
        /// current CreatedOn.
        /// </summary>
        [Write(false)]
        public string CreatedOnDisplayText => CreatedOn.GetDisplayText();

        public State Status { get; set; }

        /// <summary>
        /// Only 0 means unread; a status of 1, 2 or any other non-zero value counts as read.
        /// </summary>
        [Write(false)]
        public bool HasRead => Status != 0;
    }
}
