/*
 * Declares the settable organization fields an upsert carries, on top of ICurrentUserId, with
 * every field nullable except OrgStatus and Type.
 */
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands;

public interface IUpsertOrgModel : ICurrentUserId
{
    string? OrgName { get; set; }
    string? OrgNumber { get; set; }
    string? ParentOrgNumber { get; set; }
    string? ManagerUserId { get; set; }
    string? ManagerUserName { get; set; }
    /// <summary>
    /// A free string, separate from the enum-typed Type property below; the two are set
    /// independently.
    /// </summary>
    string? OrgType { get; set; } //? 组织的分组逻辑
    OrgStatus OrgStatus { get; set; }
    string? Description { get; set; }
    string? OrgShortName { get; set; }
    OrgType Type { get; set; }
}
