/*
 * Two requests share the user filters through IGetAllUsers. The list form adds paging, defaulting
 * to page 1 with 25 rows, and the count form returns a total for the same filters. Preprocessors
 * collapse whitespace in Q on both forms before handling.
 */
using DrabeVex.Application;
using DrabeVex.Domain;
using DrabeVex.Security;
using MediatR;
namespace DrabeVex.Application.Queries;

public class GetAllUsersQuery : IRequest<IEnumerable<IUserInfo>>, IGetAllUsers, IPageFilter
{
    public string Q { get; set; }
    public string Roles { get; set; }

    public UserStatus? Status { get; set; }

    public bool? IsDisabled { get; set; }
    public string OrgNumber { get; set; }

    public int Page { get; set; } = 1;
    public int Limit { get; set; } = 25;
}

public class GetAllUsersCountQuery : IRequest<int>, IGetAllUsers
{
    public string Q { get; set; }
    public string Roles { get; set; }

    public UserStatus? Status { get; set; }

    public bool? IsDisabled { get; set; }
    public string OrgNumber { get; set; }
}
