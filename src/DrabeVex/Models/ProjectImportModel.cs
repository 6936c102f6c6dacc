/*
 * Describes one row of the project import sheet, where people are given as accounts and
 * classifications as names. It also lists the headers that the sheet's header row is compared
 * against.
 */
using DrabeVex.Domain;
using NodaTime;
using System.Collections.Generic;

namespace DrabeVex.Models;

public class ProjectImportModel : ExcelImportModel
{
    public static readonly string HeaderTitle = "项目导入模版";

    public string Puid { get; set; }

    /// <summary>
    /// Defaults to empty rather than null, so a row that never sets a parent reads as an empty
    /// code.
    /// </summary>
    public string ParentPuid { get; set; } = string.Empty;

    public string Title { get; set; }

    public string AssignerAccount { get; set; }

    public string TypeName { get; set; }

    /// <summary>
    /// Has no default, unlike ParentPuid, so it stays null until it is assigned.
    /// OtherPersonLiableAccounts behaves the same way.
    /// </summary>
    public IEnumerable<string> GroupNames { get; set; }

    public string LevelName { get; set; }

    public string CategoryName { get; set; }

    public string Target { get; set; }

    public string PersonLiableAccount { get; set; }

    public string LeaderAccount { get; set; }

    public IEnumerable<string> OtherPersonLiableAccounts { get; set; }

    public LocalDate EndOn { get; set; }

    public string Deliverable { get; set; }

    public string ManagerAccount { get; set; }

    public string Remark { get; set; }

    public string FromSourceCode { get; set; }

    /// <summary>
    /// Field is the header text, and Name says whether the column is required or, for the
    /// completion date, gives the expected format. If the Field values are passed to
    /// ValidateFileHeaders, their order must match the sheet's columns, because cells are compared
    /// by index.
    /// </summary>
    public static IEnumerable<(string Field, string Name)> GetHeaders() => new List<(string, string)>()
        {
                ("序号", "必填"),
                ("项目名称", "必填"),
                ("指令人", "必填"),
                ("项目类型", "必填"),
                ("项目群", "必填"),
                ("项目级别", "必填"),
                ("业务分类", "必填"),
                ("目标/要求", "必填"),
                ("责任人", "必填"),
                ("责任领导", "非必填"),
                ("第二责任人", "非必填"),
                ("完成时间", "格式：2022/12/30"),
                ("交付物", "非必填"),
                ("管理员", "必填"),
                ("项目来源", "非必填"),
                ("备注", "非必填")
        };
}
