/*
 * Defines a count request and a paged list request for users in OrgNumbers that match Q. The list
 * form defaults to page 1 with 15 rows, and its result is typed only as object.
 */
namespace DrabeVex.Application.Queries;

using DrabeVex.Application;
using MediatR;
using System.ComponentModel;

public class GetOrganizationUsersCountQuery : IRequest<int>
{
    public string Q { get; set; }
    public string[] OrgNumbers { get; set; }
}

public class GetOrganizationUsersQuery : IRequest<object>, IPageFilter
{
    public string Q { get; set; }
    public string[] OrgNumbers { get; set; }
    
    [Description("分页大小")]
    public int Limit { get; set; } = 15;

    [Description("页码")]
    public int Page { get; set; } = 1;
}
