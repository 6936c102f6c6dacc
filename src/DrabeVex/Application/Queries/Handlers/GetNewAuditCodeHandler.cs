/*
 * Produces a new audit code for the requested type by passing the type to the actor service and
 * returning its result unchanged.
 */
using DrabeVex.Actors;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetNewAuditCodeHandler: IRequestHandler<GetNewAuditCodeQuery, string>
{
    private readonly IActorService _actor;

    public GetNewAuditCodeHandler(IActorService actor)
    {
        _actor = actor;
    }
    public async Task<string> Handle(GetNewAuditCodeQuery request, CancellationToken cancellationToken)
    {
        var r = await _actor.NewAuditCode(request.Type);
        
        return r;
    }
}
