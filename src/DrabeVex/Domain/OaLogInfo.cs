using System;
using Dapper.Smoothie;
using DrabeVex.Data;

namespace DrabeVex.Domain
{
    /// <summary>
    /// Database-generated key; Id should not be set on insert.
    /// </summary>
    public class OaLogInfo 
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// 日志类型
        /// </summary>
        public OALogType Type { get; set; }
        /// <summary>
        /// 序列化数据
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// TodoId
        /// </summary>
        public string TodoId { get; set; }
        /// <summary>
        /// commonId
        /// </summary>
        public string AuditId { get; set; }
        /// <summary>
        /// 操作者
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 日志时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 消息 ID
        /// </summary>
        public string MessageId { get; set; }
        
        /// <summary>
        /// 消息发送源
        /// </summary>
        public string TargetSource { get; set; }
        
        /// <summary>
        /// 发送结果
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Starts false; set once the log's work has been handled.
        /// </summary>
        public bool IsDone { get; set; } = false;
    }
}
