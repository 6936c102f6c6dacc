namespace DrabeVex.Events
{
    /// <summary>
    /// oa清除通知事件
    /// </summary>
    public class RemoveOAEvent : IntegrationEvent
    {
        /// <summary>
        /// 代办id
        /// </summary>
        public string TodoId { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }
    }
}
