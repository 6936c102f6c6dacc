using Dapper.Smoothie;

using DrabeVex.Data;

namespace DrabeVex.Domain;

/// <summary>
/// 部门负责人
/// </summary>
public class OrganizationManager : EntityBaseWithCreated
{
    /// <summary>
    /// 用户账号
    /// </summary>
    [ExplicitKey]
    public string UserId { get; set; }

    /// <summary>
    /// 部门编号
    /// </summary>
    [ExplicitKey]
    public string OrgNumber { get; set; }
}
