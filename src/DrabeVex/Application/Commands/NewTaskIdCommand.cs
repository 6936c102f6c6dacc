/*
 * Request for a new task id for an audit type. HashBy keys it by the enum's numeric value, so
 * value 3 gives "3".
 */
using NorvoRix.Actors;
using MediatR;

namespace DrabeVex.Application.Commands
{
    public class NewTaskIdCommand : IRequest<string>, IActorHash
    {
        public AuditType Type { get; set; }

        public string HashBy()
        {
            return ((int)Type).ToString();
        }
    }
}
