using System.ComponentModel;
using MediatR;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Shared organization fields. OrgType (string) and Type (enum) are separate members and are not
/// kept in sync here.
/// </summary>
public class UpsertOrgModel : IUpsertOrgModel, ICurrentUserId
{
    /// <summary>
    /// 名称
    /// </summary>
    public string OrgName { get; set; } = null!;

    /// <summary>
    /// 编码
    /// </summary>
    public string OrgNumber { get; set; } = null!;

    /// <summary>
    /// 上级编码
    /// </summary>
    public string ParentOrgNumber { get; set; } = null!;

    /// <summary>
    /// 负责人账号
    /// </summary>
    public string? ManagerUserId { get; set; }

    /// <summary>
    /// 负责人姓名
    /// </summary>
    public string? ManagerUserName { get; set; }

    /// <summary>
    /// 部门类型
    /// </summary>
    public string OrgType { get; set; } = null!;

    /// <summary>
    /// 状态
    /// </summary>
    public OrgStatus OrgStatus { get; set; }

    /// <summary>
    /// Enum type value, distinct from the string OrgType above it.
    /// </summary>
    public OrgType Type { get; set; }

    /// <summary>
    /// 简称
    /// </summary>
    public string? OrgShortName { get; set; }

    /// <summary>
    /// 介绍
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Nullable, so the model can be built without an acting user.
    /// </summary>
    public string? CurrentUserId { get; set; }
}
