/*
 * MediatR request naming one jump link, using that link id as its actor hash key.
 */
using NorvoRix.Actors;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands
{
    public class VisitJumpUrlCommand : IRequest, IActorHash
    {
        public string Id { get; set; }
        
        public string HashBy()
        {
            return Id;
        }
    }
}
