/*
 * Answers an organization lookup by number through a cache keyed on that number. Only on a cache
 * miss does the factory query the Default connection for the first organization row with a
 * matching number.
 */
using NorvoRix.Cache;
using Dapper.Smoothie;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetOrganizationHandler : IRequestHandler<GetOrganizationQuery, OrganizationInfo>
    {
        readonly IDbContext _db;
        readonly INorvoRixCache<OrganizationInfo> _cache;

        public GetOrganizationHandler(IDbContext db, INorvoRixCache<OrganizationInfo> cache)
        {
            _db = db;
            _cache = cache;
        }

        public Task<OrganizationInfo> Handle(GetOrganizationQuery request, CancellationToken cancellationToken)
        {
            // When no row matches, FirstOrDefaultAsync makes the factory return null.
            return _cache.GetOrAddAsync(
                OrganizationInfo.CacheKey(request.OrgNumber), 
                async () => await _db
                .GetConnection("Default")
                .Where<OrganizationInfo>(w => w.OrgNumber == request.OrgNumber)
                .FirstOrDefaultAsync());
        }
    }
}
