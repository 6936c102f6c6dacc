using DrabeVex.Actors;
using DrabeVex.Data;
using MediatR;
using NodaTime;

namespace DrabeVex.Application.Commands
{
    public class SendConnectTodoCommand : IRequest
    {
        public AuditInfo Workflow { get; set; }

        /// <summary>
        /// 由谁发送
        /// </summary>
        public string Remark { get; set; }

        public TodoFromType FromType { get; set; }

        /// <summary>
        /// 是否禁用通过 OA 发送给被回执人（注意这会导致无边界的问题）
        /// </summary>
        public bool DisableRejectOASend { get; set; }

        /// <summary>
        /// 触发发送待办的当前待办持有者
        /// </summary>
        public string CurrentProcessUserId { get; set; }
    }
}
