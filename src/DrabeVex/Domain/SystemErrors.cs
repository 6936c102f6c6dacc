using System;
using Dapper.Smoothie;
using DrabeVex.Data;

namespace DrabeVex.Domain
{
    /// <summary>
    /// Rows written for failures, including actor failures logged through PostgresActorProvider.
    /// </summary>
    public class SystemErrors
    {
        /// <summary>
        /// Database-generated key; Id should not be set on insert.
        /// </summary>
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// 错对应标识，可能是 Project Id 或 Todo Id，关联查询
        /// </summary>
        public string Key { get; set; }
        
        /// <summary>
        /// 错误来源类型
        /// </summary>
        public string Type { get; set; }
        
        /// <summary>
        /// 异常消息
        /// </summary>
        public string Message { get; set; }
        
        /// <summary>
        /// 发送消息类型
        /// </summary>
        public string MessageType { get; set; }
        
        /// <summary>
        /// 异常堆栈信息
        /// </summary>
        public string Exception { get; set; }
        
        /// <summary>
        /// 发生时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
    }
}
