/*
 * Returns one page of a project's user rows, marking the rows the current user may delete,
 * together with the total row count for paging.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetUsersProjectsHandler : IRequestHandler<GetUsersProjectsQuery, UsersProjectsResult> {
    private readonly IProjectReadOnlyRepository _repo;
    private readonly ICurrentUserService _currentUser;

    public GetUsersProjectsHandler(IProjectReadOnlyRepository repo, ICurrentUserService currentUser) {
        _repo = repo;
        _currentUser = currentUser;
    }

    public async Task<UsersProjectsResult> Handle(GetUsersProjectsQuery request,
        CancellationToken cancellationToken) {
        // Page is 1-based: page 3 with limit 20 skips 40 rows.
        var offset = (request.Page - 1) * request.Limit;
        var list = await _repo.GetUsersProjectsModelAsync(request.ProjectPuid, request.Limit, offset);
        var uid = _currentUser.UserId;
        foreach (var s in list) {
            // CanDelete is true only on rows that the current user created.
            s.CanDelete = s.CreatedBy == uid;
        }

        // The total is counted over the same project without paging, so it can exceed the page
        // length.
        var total = await _repo.GetUsersProjectsCountAsync(request.ProjectPuid);

        return new UsersProjectsResult {
            List = list,
            Page = request.Page,
            Total = total
        };
    }
}
