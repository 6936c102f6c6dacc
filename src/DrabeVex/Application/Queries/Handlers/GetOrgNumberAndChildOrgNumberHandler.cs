/*
 * Expands a list of organization numbers into those numbers plus every organization whose ancestor
 * list in mvw_organization_levels contains one of them. It does this by building one parameterized
 * UNION query with one SELECT per input number, then adding the inputs themselves and removing
 * duplicates.
 */
using Dapper;
using DrabeVex.Database;
using MediatR;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetOrgNumberAndChildOrgNumberHandler : IRequestHandler<GetOrgNumberAndChildOrgNumberQuery, IEnumerable<string>>
    {
        readonly IDbContext _db;
        public GetOrgNumberAndChildOrgNumberHandler(IDbContext db)
        {
            _db = db;
        }
        public async Task<IEnumerable<string>> Handle(GetOrgNumberAndChildOrgNumberQuery request, CancellationToken cancellationToken)
        {
            var conn = _db.GetConnection();
            var sql = string.Empty;
            var parameters = new DynamicParameters();
            int i = 0;
            foreach (var orgNumber in request.OrgNumbers)
            {
                if(i > 0)
                {
                    sql += " UNION " + System.Environment.NewLine;
                }
                // Example: for inputs [A, B], the SQL is two SELECTs joined by UNION. Their
                // parameters are OrgNumber0=A and OrgNumber1=B, and the index i keeps the
                // parameter names unique.
                sql += $" SELECT org_number FROM mvw_organization_levels WHERE @OrgNumber{i}=ANY(ancestor_org_numbers) ";
                parameters.Add($"OrgNumber{i}", orgNumber);
                i++;
            }
            // No input numbers means no SQL was built, so the method returns an empty result
            // before running anything.
            if (i == 0)
            {
                return Enumerable.Empty<string>();
            }
            var result = await conn.QueryAsync<string>(sql, parameters);
            var list = result.ToList();
            // The input numbers are added explicitly, and Distinct removes any that the view
            // already returned.
            list.AddRange(request.OrgNumbers);
            return list.Distinct();


        }
    }
}
