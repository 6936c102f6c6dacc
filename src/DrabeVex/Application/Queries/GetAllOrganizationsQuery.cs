/*
 * Two requests share the organization filters through IGetAllOrganizations. The list form adds
 * paging, defaulting to page 1 with 25 rows, and the count form takes no paging.
 * GetAllOrganizationsQueryPreProccesor normalizes Q on the list form before it is handled.
 */
using DrabeVex.Application;
using DrabeVex.Domain;
using DrabeVex.Security;
namespace DrabeVex.Application.Queries;
using MediatR;

public class GetAllOrganizationsQuery : IRequest<IEnumerable<OrganizationInfo>>, IGetAllOrganizations, IPageFilter
{
    public string Q { get; set; }

    public bool IncludeDisabled { get; set; }
    public OrgType? Type { get; set; }
    public OrgStatus? OrgStatus { get; set; }
    public int Page { get; set; } = 1;
    public int Limit { get; set; } = 25;
}
public class GetAllOrganizationsCountQuery : IRequest<int>, IGetAllOrganizations
{
    public OrgType? Type { get; set; }
    public string Q { get; set; }

    public bool IncludeDisabled { get; set; }

    public OrgStatus? OrgStatus { get; set; }
}
