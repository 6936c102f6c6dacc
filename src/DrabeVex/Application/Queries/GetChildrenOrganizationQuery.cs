/*
 * Requests the child organizations of ParentOrgNumber. ShouldFilterAdmin defaults to false. The
 * constructor never sets Type, so Type stays null unless the caller assigns it with an object
 * initializer.
 */
using DrabeVex.Application;
using DrabeVex.Models;
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries;

public class GetChildrenOrganizationQuery : IRequest<IEnumerable<ChildOrganizationModel>>
{
    public GetChildrenOrganizationQuery(string parentOrgNumber, bool shouldFilterAdmin = false)
    {
        ParentOrgNumber = parentOrgNumber;
        ShouldFilterAdmin = shouldFilterAdmin;
    }
    public string ParentOrgNumber { get; set; }
    public bool ShouldFilterAdmin { get; set; }
    public OrgType? Type { get; set; }
}
