/*
 * Abandon request on a loaded AuditInfo. CurrentProcessPersonId returns UserId until it is set,
 * and SystemAbandon is a separate flag.
 */
using DrabeVex.Data;

using MediatR;

namespace DrabeVex.Application.Commands
{
    public class WorkflowAbandonCommand : IRequest
    {
        public string UserId { get; set; }

        private string _currentUser;

        /// <summary>
        /// 老的 commandHandler强制依赖这个,为了方便个 ps:Abort
        /// </summary>
        public string CurrentProcessPersonId { get => _currentUser ?? UserId; set => _currentUser = value; }

        public AuditInfo Workflow { get; set; }

        public bool SystemAbandon { get; set; }
    }
}
