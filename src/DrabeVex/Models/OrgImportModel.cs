using System.Collections.Generic;

namespace DrabeVex.Models;

/// <summary>
/// One department row read from the org import sheet.
/// </summary>
public class OrgImportModel : ExcelImportModel
{
    public static readonly string HeaderTitle = "组织导入模版";

    public string OrgNumber { get; set; } //部门编码

    public string OrgName { get; set; } //部门名称

    public string OrgShortName { get; set; } //部门简称

    public string OrgType { get; set; } // 部门类型

    public string ParentOrgNumber { get; set; } //父部门编码

    public string ManagerUserId { get; set; } //部门主管ID

    public string ManagerUserName { get; set; } //部门主管

    public string OrgFullPath { get; set; } //部门组织全路径

    public OrgStatus OrgStatus { get; set; } // 部门状态

    public string Description { get; set; } //备注

    /// <summary>
    /// Name is the header text that must match the sheet; Header only says whether the column is
    /// required.
    /// </summary>
    public static IEnumerable<(string Name, string Header)> GetHeaders() => new List<(string, string)>()
    {
        ("序号", "必填"),
        ("部门编码", "必填"),
        ("部门名称", "必填"),
        ("部门简称", "非必填"),
        ("部门状态(启用/禁用)", "非必填"),
        ("部门描述", "非必填"),
        ("部门组织全路径", "非必填"),
    };
}

/// <summary>
/// Import output; any error marks the whole result illegal.
/// </summary>
public class OrgsImportResult
{
    public OrgsImportResult(List<OrgImportModel> orgs, List<string> errors)
    {
        Orgs = orgs;
        Errors = errors;
    }

    public List<OrgImportModel> Orgs { get; set; }

    public List<string> Errors { get; set; }

    /// <summary>
    /// 有错误
    /// </summary>
    public bool IsIllegal => Errors?.Count > 0;

    /// <summary>
    /// Allows var (orgs, isIllegal, errors) = result.
    /// </summary>
    public void Deconstruct(out List<OrgImportModel> orgs, out bool isIllegal, out List<string> errors)
    {
        orgs = Orgs;
        isIllegal = IsIllegal;
        errors = Errors;
    }
}
