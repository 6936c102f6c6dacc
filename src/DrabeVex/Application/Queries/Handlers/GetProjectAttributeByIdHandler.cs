/*
 * Loads one project attribute by id straight from the read-only repository, with no cache, unlike
 * the lookup by type and code.
 */
using NorvoRix.Cache;
using DrabeVex.Data;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetProjectAttributeByIdHandler : IRequestHandler<GetProjectAttributeByIdQuery, ProjectAttribute>
    {
        readonly IProjectReadOnlyRepository _repo;
        public GetProjectAttributeByIdHandler(IProjectReadOnlyRepository repo)
        {
            _repo = repo;
        }

        public async Task<ProjectAttribute> Handle(GetProjectAttributeByIdQuery request, CancellationToken cancellationToken)
        {
            return await _repo.GetProjectAttributeAsync(request.Id);
        }
    }
}
