/*
 * Maps the command to an EliminateOAMessage and hands it to the OAMessageActor. The handler then
 * returns a completed task at once, without waiting for the actor to process the message.
 */
using DrabeVex.Actors;
using DrabeVex.Application.Mappings;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers
{
    public class EliminateOATaskCommandHandler : IRequestHandler<EliminateOATaskCommand>
    {
        private readonly IActorService _actor;

        public EliminateOATaskCommandHandler(IActorService actor)
        {
            this._actor = actor;
        }

        public Task Handle(EliminateOATaskCommand request, CancellationToken cancellationToken)
        {
            this._actor.Send<OAMessageActor>(request.FastMapTo<EliminateOAMessage>());
            return Task.CompletedTask;
        }
    }
}
