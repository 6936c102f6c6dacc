/*
 * Carries one system error to LogSystemErrorHandler, which stores Message as snake-case JSON and
 * Exception as its text; the exception is optional and defaults to null.
 */
using MediatR;
using System;

namespace DrabeVex.Application.Commands
{
    public class LogSystemErrorCommand : IRequest
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public object Message { get; set; }

        public Exception Exception { get; set; }
        public LogSystemErrorCommand(string key, string type, object message, Exception ex = null)
        {
            this.Key = key;
            this.Type = type;
            this.Message = message;
            this.Exception = ex;
        }
    }
}
