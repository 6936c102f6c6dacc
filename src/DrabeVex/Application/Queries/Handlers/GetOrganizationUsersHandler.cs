/*
 * Returns one page of users with status 1 from the requested organizations and their descendants.
 * The handler first expands the organization list through GetOrgNumberAndChildOrgNumberQuery, then
 * applies an optional case-insensitive search on user id or name. The filter is the same as in
 * GetOrganizationUsersCountHandler, and that count serves as the total for these pages.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using DrabeVex.Database;
using DrabeVex.Application.Queries;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Interfaces;
using Dapper;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetOrganizationUsersHandler : IRequestHandler<GetOrganizationUsersQuery, object>
    {
        readonly IDbContext _db;
        readonly ISender _sender;
        public GetOrganizationUsersHandler(IDbContext db, ISender sender)
        {
            _db = db;
            _sender = sender;
        }
        public async Task<object> Handle(GetOrganizationUsersQuery request, CancellationToken cancellationToken)
        {
            var conn = _db.GetConnection();

            var orgNumberList = await _sender.Send(new GetOrgNumberAndChildOrgNumberQuery() { OrgNumbers = request.OrgNumbers }, cancellationToken);

            var sql = @"SELECT u.* FROM user_info u ";
            var where = @" WHERE u.org_number=ANY(@OrgNumbers)
                                 AND u.user_status = 1 ";
            if (!request.Q.IsNullOrWhiteSpace())
            {
                where += " AND (u.user_id ilike @SearchKey Or u.name ilike @SearchKey) ";
            }

            sql += where;

            // The sort runs on organization number, then name, then user id. This gives rows a
            // fixed order, so LIMIT/OFFSET pages do not overlap or skip rows.
            sql += " ORDER BY u.org_number,u.name,u.user_id LIMIT @Limit OFFSET @Start;";

            // Start is a zero-based row offset. For example, Page 2 with Limit 50 skips 50 rows.
            var result = await conn.QueryAsync(sql, new
            {
                SearchKey = "%" + request.Q + "%",
                OrgNumbers = orgNumberList.ToArray(),
                request.Limit,
                Start = (request.Page - 1) * request.Limit,
            });


            // The rows come back as untyped Dapper rows holding every user_info column, so callers
            // receive them as a plain object.
            return result;

        }
    }
}
