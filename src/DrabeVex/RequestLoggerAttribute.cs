/*
 * Class-level attribute, one per class, holding a single switch for detailed request logging.
 */
using System;

namespace DrabeVex
{
    /// <summary>
    /// 请求详细日志记录
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RequestLoggerAttribute : Attribute
    {
        /// <summary>是否启用详细日志记录</summary>
        public bool Enable { get; set; }

        public RequestLoggerAttribute(bool enable)
        {
            Enable = enable;
        }
    }
}
