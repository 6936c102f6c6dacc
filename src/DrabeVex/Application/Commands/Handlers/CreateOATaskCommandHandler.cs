using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Actors;
using DrabeVex.Application.Mappings;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers
{
    /// <summary>
    /// Passes an office-system task on for creation after the resignation check for its user and
    /// task.
    /// </summary>
    public class CreateOATaskCommandHandler : IRequestHandler<CreateOATaskCommand>
    {

        private readonly IActorService _actor;
        private readonly ISender _sender;

        public CreateOATaskCommandHandler(IActorService actor, ISender sender)
        {
            this._actor = actor;
            this._sender = sender;
        }
        public async Task Handle(CreateOATaskCommand request, CancellationToken cancellationToken)
        {
            // The check is awaited before the actor message, so if it throws, no office-system
            // task is sent.
            await _sender.Send(new CheckUserResignedCommand(request.UserId, request.TodoId), cancellationToken);
            this._actor.Send<OAMessageActor>(request.FastMapTo<SendOAMessage>());
        }
    }
}
