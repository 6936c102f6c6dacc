/*
 * Counts the users with status 1 in the requested organizations and all of their descendant
 * organizations. The handler first sends GetOrgNumberAndChildOrgNumberQuery through MediatR to
 * expand the organization list. It can optionally narrow the count with a case-insensitive match
 * on user id or name. Its WHERE clause mirrors the one in GetOrganizationUsersHandler, so a count
 * and a page agree.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using Dapper;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using DrabeVex.Database;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetOrganizationUsersCountHandler : IRequestHandler<GetOrganizationUsersCountQuery,int>
    {
        readonly IDbContext _db;
        readonly ISender _sender;
        public GetOrganizationUsersCountHandler(IDbContext db, ISender sender)
        {
            _db = db;
            _sender = sender;
        }
        public async Task<int> Handle(GetOrganizationUsersCountQuery request, CancellationToken cancellationToken)
        {
            var conn = _db.GetConnection();

            // The organization list is expanded before counting. An empty input list expands to
            // nothing, and the ANY filter then matches no users, so the count is 0.
            var orgNumberList = await _sender.Send(new GetOrgNumberAndChildOrgNumberQuery() { OrgNumbers = request.OrgNumbers }, cancellationToken);

            var where = @" WHERE u.org_number=ANY(@OrgNumbers)
                                 AND u.user_status = 1 ";
            // The search condition is appended only for a non-blank Q. SearchKey is still passed
            // when it is unused.
            if (!request.Q.IsNullOrWhiteSpace())
            {
                where += " AND (u.user_id ilike @SearchKey Or u.name ilike @SearchKey) ";
            }

            var sql = @"
                                SELECT 
                                       COUNT(u.user_id)
                                FROM user_info u 
                                " + where;


            // Q is wrapped in % wildcards, so for example "li" matches any user id or name that
            // contains "li", in any letter case.
            var result = await conn.ExecuteScalarAsync<int>(sql, new
            {
                SearchKey = "%" + request.Q + "%",
                OrgNumbers = orgNumberList.ToArray()
            });


            return result;

        }
    }
}
