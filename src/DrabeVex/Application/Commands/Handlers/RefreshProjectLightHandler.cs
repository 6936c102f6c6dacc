/*
 * Turns two kinds of refresh events into project-light refresh calls on the actor service. The id
 * event forwards its project id directly, while the puid event first resolves its puids to project
 * ids with one database query and then requests one refresh per matched id.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Events;
using NodaTime;

namespace DrabeVex.Application.Commands.Handlers;


public class RefreshProjectLightHandler : IEventConsumer<RefreshProjectLightEvent>, IEventConsumer<RefreshProjectLightByPuidEvent>
{
    private readonly IActorService _actor;
    private readonly IDbContext _db;

    public RefreshProjectLightHandler(IActorService actor, IDbContext db)
    {
        _actor = actor;
        _db = db;
    }

    /// <inheritdoc cref="IEventConsumer{T}.ConsumeAsync(T,CancellationToken)"/>
    public async Task ConsumeAsync(RefreshProjectLightByPuidEvent message, CancellationToken cancellationToken = default)
    {
        // A null or empty puid array skips the query entirely, and puids with no matching project
        // produce no refresh.
        if (message.Puids is { Length:>0})
        {

            // The message itself supplies the parameters, so @Puids binds to its Puids array and
            // ANY matches all of them in one round trip.
            var ids = await _db.GetConnection().QueryAsync<long>("select id from project where puid=ANY(@Puids)", message);
            foreach (var id in ids)
            {
                _actor.RefreshProjectLight(id);

            }
        }
    }

    /// <inheritdoc cref="IEventConsumer{T}.ConsumeAsync(T,CancellationToken)"/>
    public Task ConsumeAsync(RefreshProjectLightEvent message, CancellationToken cancellationToken = default)
    {
        // Nothing is awaited here, so the returned task is already complete.
        _actor.RefreshProjectLight(message.ProjectId);
        return Task.CompletedTask;
    }

}
