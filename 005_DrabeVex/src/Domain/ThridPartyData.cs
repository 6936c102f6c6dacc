using System;
using Dapper.Smoothie;

namespace DrabeVex.Domain;

/// <summary>
/// Seq orders multiple values of the same Type.
/// </summary>
public class ThridPartyIdInfo
{
    public string Type { get; set; }
    public int Seq { get; set; }
    public string Value { get; set; }

    public string Remark { get; set; }
}

/// <summary>
/// Id is supplied by the caller; UserId links to the local user and may differ from it.
/// </summary>
public class ThridPartyUser
{
    [ExplicitKey]
    public string Id { get; set; }
    public string Name { get; set; }
    public string UserId { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// Data holds the raw record as received from the source system.
    /// </summary>
    public string Data { get; set; }
    public string FromSource { get; set; }
    public DateTime CreatedOn { get; set; }    
    public DateTime? ModifiedOn { get; set; }
}

/// <summary>
/// Id is supplied by the caller; ParentOrgNumber links orgs into a tree by OrgNumber.
/// </summary>
public class ThridPartyOrg
{
    [ExplicitKey]
    public string Id { get; set; }
    public string Name { get; set; }
    public string OrgNumber { get; set; }
    public string ParentOrgNumber { get; set; }
    /// <summary>
    /// Order sets sibling order under the same parent.
    /// </summary>
    public int Order { get; set; }
    public string Data { get; set; }
    public string FromSource { get; set; }
    public DateTime CreatedOn { get; set; }    
    public DateTime? ModifiedOn { get; set; }
}
