namespace DrabeVex.Services.DTOs;
/// <summary>
/// 组织机构通过WEBAPI业务信息传递用DTO
/// </summary>
public class OrgDto
{
    /// <summary>
    /// 组织机构编码
    /// </summary>
    public string? OrgNumber { get; set; }

    /// <summary>
    /// 组织机构类型
    /// </summary>
    public string? OrgType { get; set; }

    /// <summary>
    /// 组织状态（-1 已删除或已归档、0 待发布、1 已启用、2 已停用，默认为 1）
    /// </summary>
    public OrgStatus OrgStatus { get; set; }

    /// <summary>
    /// 组织机构名称
    /// </summary>
    public string? OrgName { get; set; }

    /// <summary>
    /// 组织全路径
    /// </summary>
    public string? OrgFullPath { get; set; }

    /// <summary>
    /// 上级组织机构
    /// </summary>
    public string? ParentOrgNumber { get; set; }

    /// <summary>
    /// “组织机构名称”的缩写
    /// </summary>
    public string? OrgShortName { get; set; }

    /// <summary>
    /// 组织的唯一业务名称
    /// </summary>
    public string? OrgUniqueName { get; set; }

    /// <summary>
    /// 最后修改时间
    /// </summary>
    public string? ModifyTime {get;set;}
}
