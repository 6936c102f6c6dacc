/*
 * Lists and counts organizations and users through DbSets. Each list and count handler pair shares
 * one Search extension, so both apply the same filters. Lists add an ordering (organization number
 * or user ID) and the request's paging; counts use the filters alone. Filters are ANDed only when
 * their request fields are set, apart from the default organization status filter.
 */
using System.Linq.Expressions;
using Dapper.Smoothie;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetAllOrganizationsHandler : IRequestHandler<GetAllOrganizationsQuery, IEnumerable<OrganizationInfo>>
{
    private readonly IDbContext _db;

    public GetAllOrganizationsHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<OrganizationInfo>> Handle(GetAllOrganizationsQuery request,
        CancellationToken cancellationToken)
    {
        // Ordering by OrgNumber before paging keeps each page in a fixed order across requests.
        var organizationInfos = await _db.GetConnection("Default")
            .DbSet<OrganizationInfo>()
            .Search(request)
            .OrderBy(o => o.OrgNumber)
            .Paged(request)
            .QueryAsync();
        return organizationInfos;
    }
}

public class GetAllOrganizationsCountQueryHandler : IRequestHandler<GetAllOrganizationsCountQuery, int>
{
    private readonly IDbContext _db;

    public GetAllOrganizationsCountQueryHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<int> Handle(GetAllOrganizationsCountQuery request,
        CancellationToken cancellationToken)
    {
        // The count applies the same Search filters without ordering or paging, so it is the total
        // across all pages.
        var count = await _db.GetConnection("Default")
            .DbSet<OrganizationInfo>()
            .Search(request)
            .CountAsync();
        return count;
    }
}

public static class GetAllOrganizationsExtensions
{
    public static DbSet<OrganizationInfo> Search(this DbSet<OrganizationInfo> dbSet, IGetAllOrganizations request)
    {
        // Starts from an always-true condition that the And calls below build on.
        dbSet = dbSet.Where(s => true);
        // Status rules: with IncludeDisabled false and no OrgStatus, only Normal organizations are
        // kept. An explicit OrgStatus always filters to that status. IncludeDisabled true with no
        // OrgStatus applies no status filter.
        if (!request.IncludeDisabled)
        {
            if (!request.OrgStatus.HasValue)
            {
                dbSet = dbSet.And(w => w.OrgStatus == OrgStatus.Normal); //否则不筛选组织状态
            }
        }

        if (request.OrgStatus.HasValue)
        {
            dbSet = dbSet.And(w => w.OrgStatus == request.OrgStatus.Value);
        }

        if (!request.Q.IsNullOrWhiteSpace())
        {
            // Q is a substring match on the organization name only.
            dbSet = dbSet.And(w => w.OrgName.Contains(request.Q!));
        }

        if (request.Type.HasValue)
        {
            dbSet = dbSet.And(w => w.Type == request.Type.Value);
        }

        return dbSet;
    }
}

public class GetAllUsersHandler : IRequestHandler<GetAllUsersQuery, IEnumerable<IUserInfo>>
{
    private readonly IDbContext _db;

    public GetAllUsersHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<IEnumerable<IUserInfo>> Handle(GetAllUsersQuery request,
        CancellationToken cancellationToken)
    {
        // Users are ordered by UserId before paging, so each page is in a fixed order.
        var organizationInfos = await _db.GetConnection("Default")
            .DbSet<UserInfo>()
            .Search(request)
            .OrderBy(o => o.UserId)
            .Paged(request)
            .QueryAsync();
        return organizationInfos;
    }
}

public class GetAllUsersCountQueryHandler : IRequestHandler<GetAllUsersCountQuery, int>
{
    private readonly IDbContext _db;

    public GetAllUsersCountQueryHandler(IDbContext db)
    {
        _db = db;
    }

    public async Task<int> Handle(GetAllUsersCountQuery request,
        CancellationToken cancellationToken)
    {
        // As with organizations, the count reuses the list filters without paging, giving the
        // total over all pages.
        var count = await _db.GetConnection("Default")
            .DbSet<UserInfo>()
            .Search(request)
            .CountAsync();
        return count;
    }
}

public static class GetAllUsersExtensions
{
    public static DbSet<UserInfo> Search(this DbSet<UserInfo> dbSet, IGetAllUsers request)
    {
        if (request.Status.HasValue)
        {
            dbSet = dbSet.And(w => w.UserStatus == request.Status.Value);
        }

        if (request.IsDisabled.HasValue)
        {
            // IsDisabled is checked separately from Status, so a request may filter on either,
            // both or neither.
            dbSet = dbSet.And(w => w.IsDisabled == request.IsDisabled.Value);
        }

        // OrgNumber is an exact match and is ignored when blank.
        if (request.OrgNumber.IsNotNullAndWhiteSpace())
        {
            dbSet = dbSet.And(w => w.OrgNumber == request.OrgNumber);
        }

        if (!request.Roles.IsNullOrWhiteSpace())
        {
            // Roles is comma-separated. For example, "admin,pm" becomes ["admin","pm"], and
            // PostgreSQL's @> keeps users whose roles array contains both values.
            dbSet = dbSet.And("roles @> @roles::varchar[]", new { roles = request.Roles!.Split(',') });
        }

        if (!request.Q.IsNullOrWhiteSpace())
        {
            // A single free-text Q is matched as a substring against name, user ID or email, and a
            // match in any one of them is enough.
            dbSet = dbSet.And(w => w.Name.Contains(request.Q!) || w.UserId.Contains(request.Q!) || w.EmailId.Contains(request.Q!));
        }

        return dbSet;
    }
}
