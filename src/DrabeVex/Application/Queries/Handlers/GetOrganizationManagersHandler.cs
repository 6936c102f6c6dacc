/*
 * Returns one page of the managers of an organization. Each entry carries the user's details and a
 * status label, newest assignment first. It also returns the total number of manager rows for that
 * organization. The page query and the count run as two separate database calls.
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
using System.Linq;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetOrganizationManagersHandler : IRequestHandler<GetOrganizationManagersQuery, OrganizationManagersResult>
    {
        readonly IDbContext _db;
        public GetOrganizationManagersHandler(IDbContext db)
        {
            _db = db;
        }
        public async Task<OrganizationManagersResult> Handle(GetOrganizationManagersQuery request, CancellationToken cancellationToken)
        {
            // Page is 1-based. For example, Page 3 with Limit 20 gives offset 40, and Page 1 gives
            // offset 0.
            var offset = (request.Page - 1) * request.Limit;

            // The inner join to config_info with type 10 turns the user's numeric status, cast to
            // text, into its display name. Because the joins are inner, a manager appears only
            // when both the user row and the label row exist.
            var result = await _db.GetConnection().QueryAsync<OrganizationManagerModel>(@"select ui.user_id,ui.name,ui.org_full_path,om.created_on, ui.is_disabled, ui.user_status, ci.content as user_status_name from organization_manager om 
                        inner join vw_user_info ui on om.user_id = ui.user_id
                        inner join config_info ci on ci.type=10 and ci.key=ui.user_status::text
                        where om.org_number = @OrgNumber
                        order by om.created_on desc 
                        limit @Limit offset @offset"
            ,new {OrgNumber=request.OrgNumber,offset,Limit=request.Limit });
            int totalCount;

            // Total counts organization_manager rows for the organization on their own, without
            // the joins used for the page.
            var total = await _db.GetConnection().Where<OrganizationManager>(w => w.OrgNumber == request.OrgNumber).CountAsync();
            totalCount = total;

            return new OrganizationManagersResult { List = result, Page = request.Page, Total = totalCount };
        }
    }
}
