/*
 * Resolves a project attribute by its type and code through a cache keyed on both values. Repeated
 * lookups of the same pair reach the repository only on a cache miss.
 */
using NorvoRix.Cache;
using DrabeVex.Data;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetProjectAttributeByCodeHandler : IRequestHandler<GetProjectAttributeByCodeQuery, ProjectAttribute>
    {
        readonly IProjectReadOnlyRepository _repo;
        readonly INorvoRixCache<ProjectAttribute> _cache;
        public GetProjectAttributeByCodeHandler(IProjectReadOnlyRepository repo, INorvoRixCache<ProjectAttribute> cache)
        {
            _repo = repo;
            _cache = cache;
        }

        public Task<ProjectAttribute> Handle(GetProjectAttributeByCodeQuery request, CancellationToken cancellationToken)
        {
            var item = _cache.GetOrAdd(
                ProjectAttribute.CacheKey(request.AttrType, request.Code),
                async () => {
                  var attribute = await _repo.GetProjectAttributeAsync(request.AttrType, request.Code);
                  return attribute;
                 });
            // The cache call is not awaited here, and its result is wrapped in an already
            // completed task.
            return Task.FromResult(item);
        }
    }
}
