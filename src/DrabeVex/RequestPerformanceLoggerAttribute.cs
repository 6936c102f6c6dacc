/*
 * Class-level attribute carrying whether slow actions are logged, the duration threshold in
 * milliseconds and the log level to use.
 */
using System;
using Microsoft.Extensions.Logging;

namespace DrabeVex
{
    /// <summary>
    /// Action性能监控
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RequestPerformanceLoggerAttribute : Attribute
    {
        /// <summary>是否启用Action性能监控</summary>
        public bool Enable { get; set; }

        /// <summary>超时阈值（毫秒）</summary>
        public int Threshold { get; set; } = 3000;

        /// <summary>日志级别</summary>
        public LogLevel LogLevel { get; set; } = LogLevel.Warning;

        /// <summary>
        /// Sets only the switch; the threshold stays 3000 ms and the level Warning.
        /// </summary>
        public RequestPerformanceLoggerAttribute(bool enable)
        {
            Enable = enable;
        }

        /// <summary>
        /// Supplying a threshold turns logging on; the level stays Warning unless the next overload
        /// is used.
        /// </summary>
        public RequestPerformanceLoggerAttribute(int threshold)
        {
            Enable = true;
            Threshold = threshold;
        }

        public RequestPerformanceLoggerAttribute(int threshold, LogLevel logLevel)
        {
            Enable = true;
            Threshold = threshold;
            LogLevel = logLevel;
        }
    }
}
