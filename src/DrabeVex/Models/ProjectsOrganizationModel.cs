/*
 * Pages organization entries, each with an id, name, creator and deletable flag, alongside the
 * page number and total count.
 */
using System.Collections.Generic;

namespace DrabeVex.Models;

public class OrganizationsProjectsModel
{
    public string OrganizationId { get; set; }
    public string OrgName { get; set; }
    public string CreatedBy { get; set; }
    public bool CanDelete { get; set; }
}

public class OrganizationsProjectsResult
{
    public IEnumerable<OrganizationsProjectsModel> List { get; set; }
    public int Page { get; set; }
    public int Total { get; set; }
}
