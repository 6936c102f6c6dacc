/*
 * Wraps OA send and remove events as MediatR requests that also implement IActorHash. Each request
 * hashes by the event's UserId.
 */
using NorvoRix.Actors;
using DrabeVex.Events;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands
{
    public class SendWeWorkTodoCommand: IRequest, IActorHash
    {
        public SendOAEvent Message { get; set; }

        /// <summary>
        /// Requests for the same user share one hash key.
        /// </summary>
        public string HashBy()
        {
            return Message.UserId;
        }
    }

    public class RemoveWeWorkTodoCommand : IRequest, IActorHash
    {
        public RemoveOAEvent Message { get; set; }

        public string HashBy()
        {
            return Message.UserId;
        }
    }
}
