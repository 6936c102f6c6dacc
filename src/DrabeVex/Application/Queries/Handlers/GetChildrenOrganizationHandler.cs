/*
 * Lists the direct child organizations of a parent organization, optionally narrowed by
 * organization type, ordered by organization number from highest to lowest. Each result is flagged
 * with whether it has child organizations of its own. When the request asks for admin filtering,
 * the handler also sets an edit flag on each result. The flag is true when the current user is an
 * admin, or manages that organization, the parent, or any ancestor of the parent. Manager rows
 * come from organization_manager, and ancestor lists come from mvw_organization_levels.
 */
using System;
using System.Collections.Generic;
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
    public class GetChildrenOrganizationHandler : IRequestHandler<GetChildrenOrganizationQuery, IEnumerable<ChildOrganizationModel>>
    {
        readonly IDbContext _db;
        readonly ICurrentUserService _currentUserService;
        readonly Application.IIdentityService _identityService;
        public GetChildrenOrganizationHandler(IDbContext db, ICurrentUserService currentUserService,Application.IIdentityService identityService)
        {
            _db = db;
            _identityService = identityService;
            _currentUserService = currentUserService;
        }

        public async Task<IEnumerable<ChildOrganizationModel>> Handle(GetChildrenOrganizationQuery request, CancellationToken cancellationToken)
        {
            // This particular parent number is replaced by null, so the filter below matches
            // organizations whose parent number is null rather than looking for that literal
            // value.
            if(request.ParentOrgNumber == "00000000000000000000000000000000")
            {
                request.ParentOrgNumber = null;
            }
            using var conn = _db.GetConnection();
            // Only organizations with Normal status are listed, and the same status rule decides
            // HasChildren below.
            var dbSet = conn.Where<OrganizationInfo>(w => w.ParentOrgNumber == request.ParentOrgNumber && w.OrgStatus == OrgStatus.Normal);
            if (request.Type.HasValue)
            {
                dbSet = dbSet.And(org => org.Type == request.Type.Value);
            }
            var orgs = await dbSet.OrderByDescing(o=>o.OrgNumber).QueryAsync();

            List<ChildOrganizationModel> list = new List<ChildOrganizationModel>();

            if (!request.ShouldFilterAdmin)
            {
               
                foreach (var item in orgs)
                {
                    var child = item.FastMapTo<ChildOrganizationModel>();
                    // Each returned organization costs one more existence query, which looks for
                    // at least one Normal organization whose parent is this one.
                    child.HasChildren = await conn.Where<OrganizationInfo>(w => w.ParentOrgNumber == item.OrgNumber&& w.OrgStatus == OrgStatus.Normal).ExistsAsync();;
                    list.Add(child);
                }
                return list;
            }


            // These are the organizations the current user directly manages. They are loaded once
            // and reused for every child.
            var adminOrgs = await conn.QueryAsync<string>("select org_number from organization_manager where user_id = @UserId",  new { UserId = _currentUserService.UserId});

            var user = await _identityService.GetUserAsync(_currentUserService.UserId);

            // The view supplies the parent's ancestor chain. The parent itself is appended so that
            // a manager of the parent can also edit its children. With no ancestors, the chain is
            // just the parent.
            var parentAncestors = await conn.ExecuteScalarAsync<string[]>("select ancestor_org_numbers from mvw_organization_levels where org_number = @OrgNumber", new { OrgNumber = request.ParentOrgNumber });
            if (parentAncestors == null || parentAncestors.Length == 0)
            {
                parentAncestors = new string[] { request.ParentOrgNumber };
            }
            else
            {
                parentAncestors = parentAncestors.Append(request.ParentOrgNumber).ToArray();
            }

            foreach (var item in orgs)
            {
                var child = item.FastMapTo<ChildOrganizationModel>();
                child.HasChildren =  await conn.Where<OrganizationInfo>(w => w.ParentOrgNumber == item.OrgNumber&& w.OrgStatus == OrgStatus.Normal).ExistsAsync();
                if (request.ShouldFilterAdmin)
                {
                    // Example: the user manages A, and the parent P has ancestors [R, A], so the
                    // chain is [R, A, P]. Every child of P is then editable. If the user manages
                    // only another child C, then only C is editable.
                    child.IsCanUpdate = user.IsAdmin()||adminOrgs.Contains(item.OrgNumber) || parentAncestors.Any(o=> adminOrgs.Contains(o));
                }
                    
                list.Add(child);

            }
            return list;


        }
    }
}
