/*
 * Holds one immutable error message, the unit that command results collect.
 */
namespace DrabeVex
{
    /// <summary>
    /// 调度错误对象模型
    /// </summary>
    public sealed class CommandError
    {
        /// <summary>错误说明</summary>
        public string Message { get; }

        public CommandError(string message)
        {
            Message = message;
        }
    }
}
