/*
 * Returns one page of the managers of a project attribute, chosen by attribute code and type. The
 * page comes with the total count across all pages, which a second repository query supplies.
 */
using DrabeVex.Repositories;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetProjectAttributeManagerHandler : IRequestHandler<GetProjectAttributeManagerQuery, ProjectAttributeManagersResult>
    {
        readonly IProjectReadOnlyRepository _repo;
        public GetProjectAttributeManagerHandler(IProjectReadOnlyRepository repo)
        {
            _repo = repo;
        }

        public async Task<ProjectAttributeManagersResult> Handle(GetProjectAttributeManagerQuery request, CancellationToken cancellationToken)
        {
            // Paging is one-based: Page 2 with Limit 10 gives a skip of 10, and Page 0 would give
            // a negative skip, which is passed on unchanged.
            var skip = (request.Page - 1) * request.Limit;

            var list = await _repo.GetProjectAttributeManagersModelAsync(request.AttributeCode, request.AttributeType, request.Limit, skip);
            var total = await _repo.GetProjectAttributeManagersCountAsync(request.AttributeCode, request.AttributeType);

            return new ProjectAttributeManagersResult
            {
                List = list,
                Page = request.Page,
                Total = total,
            };
        }
    }
}
