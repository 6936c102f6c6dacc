/*
 * Builds one page of the organization project rows linked to a project and tags each row with
 * whether the current user may delete it. The page is returned with the unpaged total so callers
 * can work out page counts. The list and the count come from two separate repository calls.
 */
using DrabeVex.Repositories;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetOrganizationsProjectsHandler : IRequestHandler<GetOrganizationsProjectsQuery, OrganizationsProjectsResult>
    {
        private readonly IProjectReadOnlyRepository _repo;
        private readonly ICurrentUserService _currentUser;
        public GetOrganizationsProjectsHandler(IProjectReadOnlyRepository repo, ICurrentUserService currentUser)
        {
            _repo = repo;
            _currentUser = currentUser;
        }

        public async Task<OrganizationsProjectsResult> Handle(GetOrganizationsProjectsQuery request, CancellationToken cancellationToken)
        {
            // Page is one-based: Page 3 with Limit 20 skips 40 rows, and Page 1 skips none.
            var skip = (request.Page - 1) * request.Limit;
            var list = await _repo.GetOrganizationsProjectsModelAsync(request.ProjectPuid, request.Limit, skip);

            var userId = _currentUser.UserId;
            foreach(var l in list)
            {
                // Only rows the current user created get CanDelete set to true, and the rows are
                // changed in place before they are returned.
                l.CanDelete = l.CreatedBy == userId;
            }

            var total = await _repo.GetOrganizationsProjectsCountAsync(request.ProjectPuid);

            return new OrganizationsProjectsResult
            {
                List = list,
                Page = request.Page,
                Total = total,
            };
        }
    }
}
