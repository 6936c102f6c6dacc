/*
 * Holds one page of manager users, each with an id, name, organization path, creation time, status
 * code and status name and a disabled flag, together with the page number and total count.
 */
using System;
using System.Collections.Generic;

namespace DrabeVex.Models;

public class ProjectAttributeManagerModel
{
    public string UserId { get; set; }
    public string Name { get; set; }
    public string OrgFullPath { get; set; }
    public DateTime CreatedOn { get; set; }
    public string UserStatus { get; set; }
    public string UserStatusName { get; set; }
    public bool IsDisabled { get; set; }
}

public class ProjectAttributeManagersResult
{
    public IEnumerable<ProjectAttributeManagerModel> List { get; set; }
    public int Page { get; set; }
    public int Total { get; set; }
}
