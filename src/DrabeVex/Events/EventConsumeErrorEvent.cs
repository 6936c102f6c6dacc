using Microsoft.Extensions.Logging;
using System;

namespace DrabeVex.Events
{
    /// <summary>
    /// 消费异常错误事件
    /// </summary>
    public class EventConsumeErrorEvent : IntegrationEvent
    {
        /// <summary>
        /// 消费者
        /// </summary>
        public string Consumer { get; set; }
#nullable enable
        /// <summary>
        /// 消息类型
        /// </summary>
        public string? Type { get; set; }
        /// <summary>
        /// 消息体
        /// </summary>
        public object? Message { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        public Exception Details { get; set; }

    }
}
