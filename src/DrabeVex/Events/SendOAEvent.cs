namespace DrabeVex.Events
{
    /// <summary>
    /// oa通知事件
    /// </summary>
    public class SendOAEvent : IntegrationEvent
    {
        /// <summary>
        /// 代办id
        /// </summary>
        public string TodoId { get; set; }
        /// <summary>
        /// 审核id
        /// </summary>
        public string AuditId { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 消息跳转链接
        /// </summary>
        public string Url { get; set; }
    }
}
