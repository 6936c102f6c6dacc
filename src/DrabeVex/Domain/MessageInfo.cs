using State = System.Int32;
using System;
using Dapper.Smoothie;
using DrabeVex.Data;

namespace DrabeVex.Domain
{
    /// <summary>
    /// 消息
    /// </summary>
    public class MessageInfo
    {
        /// <summary>
        /// 标识
        /// </summary>
        [ExplicitKey]
        public string Id { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public MessageType Type { get; set; }
        
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
        
        /// <summary>
        /// 消息内容类型
        /// </summary>
        public MessageContentType ContentType { get; set; } = MessageContentType.Text;

        /// <summary>
        /// 访问链接
        /// </summary>
        public string Url { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreatedByName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifiedOn { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Free-form serialized payload with no fixed schema here.
        /// </summary>
        public string Data { get; set; }
        
        /// <summary>
        /// Soft delete flag; the row stays in the table.
        /// </summary>
        public bool IsDeleted { get; set; }
        
        /// <summary>
        /// Unpublished messages are stored but not yet sent to users.
        /// </summary>
        public bool IsPublished { get; set; }
    }
}
