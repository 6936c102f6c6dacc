using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// What a receipt asks for. None is -1 and sits outside the 0–2 request values, so it marks a
    /// receipt that has not been acted on.
    /// </summary>
    public enum ReceiptCompleteType
    {
        /// <summary>
        /// 一般完成
        /// </summary>
        [Description("申请完成")]
        Completed = 0,

        /// <summary>
        /// 延期完成
        /// </summary>
        [Description("申请延期")]
        Delayed = 1,

        /// <summary>
        /// 申请取消
        /// </summary>
        [Description("申请取消")]
        Cancelled = 2,

        /// <summary>
        /// 待处理
        /// </summary>
        [Description("待处理")]
        None = -1,
    }
}
