/*
 * Holds one project row resolved for import, with codes and ids kept beside their display names.
 * List properties start out empty rather than null. The type implements the domain's project
 * uniqueness hash interface, so these rows can be checked for duplicates the same way as other
 * projects.
 */
using DrabeVex.Domain;
using NodaTime;
using System.Collections.Generic;

namespace DrabeVex.Models;

public class ImportProjectModel : IProjectUniquenessHash
{
    /// <summary>
    /// 序号
    /// </summary>
    public string Number { get; set; }

    /// <summary>
    /// 行号
    /// </summary>
    public int No { get; set; }

    /// <summary>
    /// 项目编码
    /// </summary>
    public string Puid { get; set; }

    /// <summary>
    /// 父项目编码
    /// </summary>
    public string ParentPuid { get; set; }

    public int IdLevel { get; set; }

    /// <summary>
    /// 项目名称
    /// </summary>
    public string Title { get; set; }

    public string AssignerId { get; set; }

    public string Assigner { get; set; }

    /// <summary>
    /// 项目类型
    /// </summary>
    public string TypeCode { get; set; }

    public string TypeName { get; set; }

    public string LevelCode { get; set; }

    public string LevelName { get; set; }

    public string CategoryCode { get; set; }

    public string CategoryName { get; set; }
    public string Target { get; set; }

    public string AccountabilityUnitId { get; set; }
    public string AccountabilityUnit { get; set; }

    public string AccountabilityUnitFullName { get; set; }

    public string PersonLiableId { get; set; }
    public string PersonLiable { get; set; }

    public string LeaderId { get; set; }

    public string Leader { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add entries without a null check.
    /// </summary>
    public List<string> GroupCodes { get; set; } = [];

    public List<string> GroupNames { get; set; } = [];

    /// <summary>
    /// Starts as an empty list, like the group lists, so accounts can be appended directly.
    /// </summary>
    public List<string> OtherPersonLiableAccounts { get; set; } = [];
    public List<string> OtherPersonLiableNames { get; set; } = [];

    public LocalDate EndOn { get; set; }

    /// <summary>
    /// Reading FinalEndOn always returns EndOn, and the setter discards its value, so the two can
    /// never differ. Assign EndOn to change both.
    /// </summary>
    public LocalDate FinalEndOn { get => EndOn; set { } }

    public string Deliverable { get; set; }

    public string ManageBy { get; set; }

    public string Manager { get; set; }

    public string Remark { get; set; }

    public bool IsNeedReceipt { get; set; }

    public string FromSourceCode { get; set; }
}
