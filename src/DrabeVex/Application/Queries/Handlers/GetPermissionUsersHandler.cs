/*
 * Returns one page of users holding a given permission, identified by kind and value, together
 * with the total number of matching users. Both parts come from the user repository, as two
 * separate calls that share the same kind and value.
 */
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Dapper.Smoothie;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using System.Collections.Generic;
using System;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetPermissionUsersHandler : IRequestHandler<GetPermissionUsersQuery, PermissionUsersResult>
    {
        readonly IUserRepository _repo;
        public GetPermissionUsersHandler(IUserRepository repo)
        {
            _repo = repo;
        }
        public async Task<PermissionUsersResult> Handle(GetPermissionUsersQuery request, CancellationToken cancellationToken)
        {
            // Page is 1-based. For example, Page 2 with Limit 10 gives offset 10.
            var offset = (request.Page - 1) * request.Limit;

            var result = await _repo.GetPermissionUsersModels(request.Kind, request.Value, request.Limit, offset);
            int totalCount;

            // The count uses the same kind and value as the page but has no paging, so Total
            // covers every match.
            var total = await _repo.GetPermissionUsersCount(request.Kind, request.Value);
            totalCount = total;

            return new PermissionUsersResult { List = result, Page = request.Page, Total = totalCount };
        }
        
    }
}
