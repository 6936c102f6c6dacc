using System;
using Dapper.Smoothie;

namespace DrabeVex.Domain;

/// <summary>
/// Seq orders multiple values of the same Type. Type and Value together are the key: one counter
/// row per base value of a type (SyncIdInfoAsync looks it up by both and updates it).
/// </summary>
public class ThridPartyIdInfo
{
    [ExplicitKey]
    public string Type { get; set; }
    public int Seq { get; set; }
    [ExplicitKey]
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

    /// <summary>
    /// 性别, as the source system gives it; copied to a local account that the sync creates.
    /// </summary>
    public string Gender { get; set; }
    /// <summary>
    /// 主部门名称 in the source system; a new local account takes it as its department.
    /// </summary>
    public string MainDepart { get; set; }
    /// <summary>
    /// 头像地址
    /// </summary>
    public string AvatarUrl { get; set; }
    /// <summary>
    /// 证件号码
    /// </summary>
    public string IdNo { get; set; }
    /// <summary>
    /// 职位
    /// </summary>
    public string Title { get; set; }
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
