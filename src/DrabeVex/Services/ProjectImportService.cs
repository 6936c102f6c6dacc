/*
 * Turns an uploaded Excel workbook of projects into import models and validates them before
 * anything is saved. ReadProjectsFromExcel parses the sheet rows into ProjectImportModel objects.
 * ConvertToProjectModel then loads enabled project attributes and the users named in those rows.
 * It checks required fields, dates and the dotted row-number hierarchy, links children to parents,
 * and resolves names and accounts into codes and user ids. Every failed check goes into one shared
 * result, and the method returns either those errors or, when there are none, the
 * ImportProjectModel list. The errors and lookup caches live on the instance and are never cleared
 * here, so one instance serves one import.
 */
using Dapper.Smoothie;
using Mapster;
using DrabeVex.Application.Exceptions;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.Extensions.Logging;
using NodaTime;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DrabeVex.Services;

public class ProjectImportService : IProjectImportService
{
    private readonly IDbContext _db;
    private readonly ILogger<ProjectImportService> _logger;
    /// <summary>
    /// Enabled attributes loaded by InitProjectAttributes; it stays null until that runs, so
    /// CheckGetAttributeId relies on ConvertToProjectModel calling it first.
    /// </summary>
    private List<ProjectAttribute> _projectAttributes;
    /// <summary>
    /// Collects the messages from every check; AddError writes here and Errors reads it back.
    /// </summary>
    private readonly ProjectsImportResult _result = new();

    /// <summary>
    /// A dictionary, so its Count changes only when a new integer key is added, not when more
    /// messages join an existing key.
    /// </summary>
    private Dictionary<int, string[]> Errors => _result.ErrorModels;

    public ProjectImportService(IDbContext db, ILogger<ProjectImportService> logger)
    {
        _db = db;
        _logger = logger;
    }

    private List<ProjectAttribute> ProjectAttributes => _projectAttributes;

    /// <summary>
    /// Cache of attribute codes by type number and name; a miss is stored as an empty string, so
    /// later rows get the same error without searching again.
    /// </summary>
    readonly Dictionary<string, string> attributeIdDic = new();
    /// <summary>
    /// Users by account: each UserId, plus each email that is not already a key.
    /// </summary>
    Dictionary<string, UserInfo> userAccountIdDic = new();

    /// <summary>
    /// Must run before any attribute or user lookup. Gathers every account named in the rows, from
    /// the four single-account columns plus the extra ones, trims them and drops blanks. It then
    /// fetches, in one query, every user whose id or email matches any of them.
    /// </summary>
    private async Task InitProjectAttributes(IEnumerable<ProjectImportModel> projects)
    {
        using var conn = _db.GetConnection("Default");
        var atts = await conn.Where<ProjectAttribute>(at => at.IsDisabled == false).QueryAsync();
        _projectAttributes = atts.ToList();
        var userAccounts = projects.SelectMany(p => new[] { p.PersonLiableAccount, p.AssignerAccount, p.ManagerAccount, p.LeaderAccount }.Concat(p.OtherPersonLiableAccounts ?? Array.Empty<string>())
            .Select(n => n?.Trim()).Where(u => u.IsNotNullAndWhiteSpace()));
        var users = await conn.Where<UserInfo>("user_id=ANY(@UserIds) or email_id=ANY(@UserIds)",
            new { UserIds = userAccounts.ToArray() }).QueryAsync();
        // ToDictionary throws if the query returns two users with the same UserId.
        userAccountIdDic = users.ToDictionary(u => u.UserId, u => u);
        _logger.LogInformation("users: {@users}",users);
        // The query is lazy, so the ContainsKey test runs while the loop below fills the
        // dictionary: if two users share an email only the first one seen is stored under it, and
        // an email equal to another user's id never replaces that user.
        var emailUsers = users.Where(u => u.UserId != u.EmailId && u.EmailId.IsNotNullAndWhiteSpace() && !userAccountIdDic.ContainsKey(u.EmailId));
        foreach (var emailUser in emailUsers)
        {
            userAccountIdDic[emailUser.EmailId] = emailUser;
        }
    }

    /// <summary>
    /// 从excel中读取项目数据
    /// </summary>
    /// <exception cref="PreconditionException"></exception>
    public IEnumerable<ProjectImportModel> ReadProjectsFromExcel(Stream stream)
    {
        var list =  new List<ProjectImportModel>();
        IWorkbook workbook;
        // A stream that is not a readable workbook yields an empty list rather than an exception.
        try
        {
            workbook = new XSSFWorkbook(stream);
        }
        catch
        {
            return list;
        }
        // Prefers the sheet with the template name and falls back to the first sheet.
        var sheet = workbook.GetSheet("导入模板") ?? workbook.GetSheetAt(0);

        if (sheet == null)
        {
            throw new PreconditionException("文档读取异常");
        }

        sheet.ValidateFileHeaders(ProjectImportModel.GetHeaders().Select(h => h.Field), ProjectImportModel.HeaderTitle);

        _logger.LogInformation("sheet name: {name}", sheet.SheetName);
        // Rows 0 to 2 hold headers, so data starts at index 3; No = i + 1 is the 1-based row
        // number shown in Excel and used for every error, so index 3 is reported as row 4.
        for (var i = 3; i <= sheet.LastRowNum; i++)
        {
            var projectModel = new ProjectImportModel();
            if (sheet.GetRow(i) != null)
            {
                projectModel.No = i + 1;
                projectModel.Puid = ObjectId.NewId().ToString();
                var row = sheet.GetRow(i);
                var cell = row.GetCell(0);
                // A formula in the first column ends the whole read, returning only the rows
                // gathered so far.
                if (cell is { CellType: CellType.Formula })
                {
                    return list;
                }
                projectModel.RowNumber = cell?.ToString() ?? string.Empty;
                projectModel.Title = sheet.GetRow(i).GetCell(1)?.ToString();
                projectModel.AssignerAccount = sheet.GetRow(i).GetCell(2)?.ToString();
                projectModel.TypeName = sheet.GetRow(i).GetCell(3)?.ToString();
                // A row whose first four columns are all blank is skipped and produces no errors.
                if (projectModel.RowNumber.IsNullOrWhiteSpace() && projectModel.Title.IsNullOrWhiteSpace() && projectModel.AssignerAccount.IsNullOrWhiteSpace() && projectModel.TypeName.IsNullOrWhiteSpace())
                {
                    continue;
                }
                var groupNames = sheet.GetRow(i).GetCell(4)?.ToString();
                if (groupNames.IsNullOrWhiteSpace())
                {
                    projectModel.GroupNames = new List<string>();
                }
                else
                {
                    // Groups split on the ASCII comma only and are not trimmed, so each piece is
                    // later matched exactly as written, and an empty piece such as the middle of
                    // "A,,B" is reported during conversion.
                    projectModel.GroupNames = groupNames.Split(',');
                }

                projectModel.LevelName = sheet.GetRow(i).GetCell(5)?.ToString();
                projectModel.CategoryName = sheet.GetRow(i).GetCell(6)?.ToString();
                projectModel.Target = sheet.GetRow(i).GetCell(7)?.ToString();
                projectModel.PersonLiableAccount = sheet.GetRow(i)?.GetCell(8)?.ToString();
                projectModel.LeaderAccount = sheet.GetRow(i)?.GetCell(9)?.ToString();
                var otherPersonLiableAccounts = sheet.GetRow(i).GetCell(10)?.ToString();
                if (otherPersonLiableAccounts.IsNullOrWhiteSpace())
                {
                    projectModel.OtherPersonLiableAccounts = new List<string>();
                }
                else
                {

                    // Extra accounts accept both the ASCII and the full-width comma; blank pieces
                    // are dropped and duplicates removed, but the kept pieces are not trimmed
                    // here.
                    projectModel.OtherPersonLiableAccounts = otherPersonLiableAccounts.SplitByRegex(",|，").Where(ac => ac.Trim().IsNotNullAndWhiteSpace()).Distinct();
                }

                var endOn = sheet.GetRow(i).GetCell(11)?.ToString();
                // 1900-01-01 marks a missing or unreadable date; ConvertToProjectModel reports any
                // date on or before it as a format error.
                projectModel.EndOn = LocalDate.FromDateTime(new DateTime(1900, 1, 1));
                if (!endOn.IsNullOrWhiteSpace())
                {
                    try
                    {
                        // If the cell cannot be read as a date, the catch leaves the marker in
                        // place.
                        projectModel.EndOn = LocalDate.FromDateTime(sheet.GetRow(i).GetCell(11).DateCellValue.Value);
                    }
                    catch
                    {
                        // ignored
                    }
                }
                projectModel.Deliverable = sheet.GetRow(i).GetCell(12)?.ToString();
                projectModel.ManagerAccount = sheet.GetRow(i).GetCell(13)?.ToString();
                projectModel.FromSourceCode = sheet.GetRow(i).GetCell(14)?.ToString();
                projectModel.Remark = sheet.GetRow(i).GetCell(15)?.ToString();
                list.Add(projectModel);
            }
        }

        return list;
    }

    /// <summary>
    /// 转换为项目模型
    /// </summary>
    public async Task<ProjectsImportResult> ConvertToProjectModel(IEnumerable<ProjectImportModel> excelModels)
    {
        // Loads attributes and users first; the lookups in the last loop depend on them.
        await InitProjectAttributes(excelModels);
        excelModels.CheckDuplicatedRows(m => m.RowNumber, "序号", Errors);

        // First pass: required fields and the end date, each failure recorded under the row's No.
        foreach (var item in excelModels)
        {
            CheckEmpty(item.RowNumber, item.No, "序号不能为空");
            CheckEmpty(item.Title, item.No, "项目名称不能为空");
            CheckEmpty(item.AssignerAccount, item.No, "指令人不能为空");
            CheckEmpty(item.TypeName, item.No, "项目类型不能为空");
            if (item.GroupNames?.Any() == true)
            {
                foreach (var group in item.GroupNames)
                {
                    // Only one error per row for blank pieces, e.g. a trailing comma in "A,".
                    if (group.IsNullOrWhiteSpace())
                    {
                        AddError(item.No, "多个项目群必须以英文逗号分割,请确认项目群的英文逗号前后都有正确的数据");
                        break;
                    }
                }
            }
            else
            {
                AddError(item.No, "项目群不能为空");
            }
            CheckEmpty(item.LevelName, item.No, "项目级别不能为空");
            CheckEmpty(item.CategoryName, item.No, "业务分类不能为空");
            CheckEmpty(item.Target, item.No, "目标要求不能为空");
            CheckEmpty(item.PersonLiableAccount, item.No, "责任人不能为空");

            // At most one date error per row, tested in order: the marker, then the plausible
            // range, then not before today. A date in 1930 fails the second test; yesterday fails
            // the third.
            if (item.EndOn <= LocalDate.FromDateTime(new DateTime(1900, 1, 1)))
            {
                AddError(item.No, "完成时间格式存在错误");
            }
            else if (item.EndOn < LocalDate.FromDateTime(new DateTime(1949, 10, 1)) || item.EndOn > LocalDate.FromDateTime(new DateTime(6949, 10, 1)))
            {
                AddError(item.No, "完成时间不合理");
            }
            else if (item.EndOn < LocalDate.FromDateTime(DateTime.Now))
            {
                AddError(item.No, "完成时间不能早于当前时间");
            }
            CheckEmpty(item.ManagerAccount, item.No, "管理员不能为空");
        }

        // Second pass: row numbers must be dot-separated integers, and each bad segment adds its
        // own error, so "1..2" adds one and "a.b" adds two.
        foreach (var item in excelModels)
        {
            if (item.NumberLevel > 5)
            {
                AddError(item.No, "项目序号层级超过5层");
            }

            if (item.RowNumber.IsNotNullAndWhiteSpace())
            {
                foreach (var rowNumberIdx in item.RowNumber.Split("."))
                {
                    if (!int.TryParse(rowNumberIdx, out _))
                    {
                        AddError(item.No, "项目序号包含非数字,或者“.”前后的数字不完整");
                    }
                }
            }

        }
        // For each level n from 1 to 5, every row at level n+1 needs a row at level n whose number
        // plus a dot begins its own. The dot keeps "12.1" from matching parent "1", while "1.2"
        // matches it. Level-1 rows are never treated as children.
        for (var j = 0; j < 5; j++)
        {
            var currentNumber = j + 1;
            var parents = excelModels.Where(n => n.NumberLevel == currentNumber);
            var children = excelModels.Where(n => n.NumberLevel == currentNumber + 1);
            foreach (var item in children)
            {
                if (!parents.Any(n => item.RowNumber.StartsWith(n.RowNumber + ".")))
                {
                    AddError(item.No, "项目序号没有父级序号");
                    continue;
                }
                // The first matching parent wins; its Puid, made while reading, becomes the
                // child's ParentPuid.
                var parent = parents.First(n => item.RowNumber.StartsWith(n.RowNumber + "."));
                item.ParentPuid = parent.Puid;
                // A child may not end after its parent; equal dates pass.
                if (item.EndOn > parent.EndOn)
                {
                    AddError(item.No, "完成时间大于父级项目完成时间");
                }
            }
        }
        var pjModels = new List<ImportProjectModel>();

        // Third pass: map each row and resolve its names and accounts into codes and user ids.
        foreach (var item in excelModels)
        {
            var importProjectModel = item.Adapt<ImportProjectModel>();
            // The model is kept only if this pass adds no new key to Errors.
            var startErrorCount = Errors.Count;
            if (item.AssignerAccount.IsNotNullAndWhiteSpace())
            {
                var assigner = CheckAndGetUserInfo(item.AssignerAccount, item.No, "指令人 " + item.AssignerAccount + " 没有匹配到");
                // An unmatched account leaves an empty id and name; a disabled user is still
                // returned, so its id and name are set even though an error is recorded.
                importProjectModel.AssignerId = assigner?.UserId ?? string.Empty;
                importProjectModel.Assigner = assigner?.Name ?? string.Empty;
            }
            if (item.LeaderAccount.IsNotNullAndWhiteSpace()) {
                var leader = CheckAndGetUserInfo(item.LeaderAccount, item.No, "责任领导 " + item.LeaderAccount + " 没有匹配到");
                importProjectModel.LeaderId = leader?.UserId ?? string.Empty;
                importProjectModel.Leader = leader?.Name ?? string.Empty;
            }
            if (item.TypeName.IsNotNullAndWhiteSpace())
            {
                // Attribute names are matched exactly, per type, against the enabled attributes.
                importProjectModel.TypeCode = CheckGetAttributeId(item.TypeName, ProjectAttributeType.Type, item.No, "项目类型 " + item.TypeName + " 没有匹配到");
                importProjectModel.TypeName = item.TypeName;
            }

            if (item.GroupNames?.Any() == true)
            {
                // Adapt has copied the names already; they are listed again beside their codes.
                importProjectModel.GroupNames = new List<string>();
                foreach (var group in item.GroupNames)
                {
                    var groupCode = CheckGetAttributeId(group, ProjectAttributeType.Group, item.No, "项目群 " + group + " 没有匹配到");
                    importProjectModel.GroupCodes.Add(groupCode);
                    importProjectModel.GroupNames.Add(group);
                }
            }

            if (item.LevelName.IsNotNullAndWhiteSpace())
            {
                importProjectModel.LevelCode = CheckGetAttributeId(item.LevelName, ProjectAttributeType.Level, item.No, "项目级别 " + item.LevelName + " 没有匹配到");
                importProjectModel.LevelName = item.LevelName;
            }
            if (item.CategoryName.IsNotNullAndWhiteSpace())
            {
                importProjectModel.CategoryCode = CheckGetAttributeId(item.CategoryName, ProjectAttributeType.Category, item.No, "业务分类 " + item.CategoryName + " 没有匹配到");
                importProjectModel.CategoryName = item.CategoryName;
            }

            if (item.PersonLiableAccount.IsNotNullAndWhiteSpace())
            {
                var pl = CheckAndGetUserInfo(item.PersonLiableAccount, item.No, "责任人 " + item.PersonLiableAccount + " 没有匹配到");
                importProjectModel.PersonLiableId = pl?.UserId ?? string.Empty;
                importProjectModel.PersonLiable = pl?.Name ?? string.Empty;
                // The unit fields are copied only when a user with a non-empty id was found.
                if (importProjectModel.PersonLiableId.IsNotNullAndEmpty())
                {
                    importProjectModel.AccountabilityUnitId = pl?.OrgNumber;
                    importProjectModel.AccountabilityUnit = pl?.OrgName;
                    importProjectModel.AccountabilityUnitFullName = pl?.OrgFullPath;
                }
            }

            if (item.ManagerAccount.IsNotNullAndWhiteSpace())
            {
                var manger = CheckAndGetUserInfo(item.ManagerAccount, item.No, "管理员 " + item.ManagerAccount + " 没有匹配到");

                importProjectModel.ManageBy = manger?.UserId ?? string.Empty;
                importProjectModel.Manager = manger?.Name ?? string.Empty;
            }

            if (item.RowNumber.IsNotNullAndWhiteSpace())
            {
                // Depth of the row number, e.g. "1.2.3" gives 3.
                importProjectModel.IdLevel = item.RowNumber.Split('.').Length;
            }

            if (item.OtherPersonLiableAccounts?.Any() == true)
            {
                importProjectModel.OtherPersonLiableAccounts = new List<string>();
                importProjectModel.OtherPersonLiableNames = new List<string>();
                foreach (var acc in item.OtherPersonLiableAccounts)
                {
                    // Unmatched accounts are left out; disabled users are still added, alongside
                    // their error.
                    var per = CheckAndGetUserInfo(acc, item.No, "第二责任人 " + acc + " 没有匹配到");
                    if (per != null)
                    {
                        importProjectModel.OtherPersonLiableAccounts.Add(per.UserId);
                        importProjectModel.OtherPersonLiableNames.Add(per.Name);
                    }
                }
            }

            // Every imported project is marked as needing a receipt.
            importProjectModel.IsNeedReceipt = true;
            if (Errors.Count == startErrorCount)
            {
                pjModels.Add(importProjectModel);
            }
        }
        // Errors or models, never both: any recorded error returns the whole error set and drops
        // every mapped model, so the list is used only when all rows passed.
        if (Errors.Count > 0)
        {
            return new ProjectsImportResult(Errors);
        }
        return new ProjectsImportResult(pjModels);
    }

    /// <summary>
    /// Every check ends here, so each message lands in the shared result under the row's No.
    /// </summary>
    private void AddError(int rowNum, params string[] errors)
    {
        _result.AddError(rowNum, errors);
    }

    private void CheckEmpty(string target, int rowNum, string message)
    {
        if (target.IsNullOrWhiteSpace())
        {
            AddError(rowNum, message);
        }
    }

    private string CheckGetAttributeId(string name, ProjectAttributeType type, int rowNum, string message)
    {
        // The key is the enum's number, an underscore, then the name, so equal names of different
        // types stay apart.
        var key = $"{(int)type}_{name}";
        if (attributeIdDic.ContainsKey(key))
        {
            var code = attributeIdDic[key];
            // A cached empty code is an earlier miss, so the error is repeated for this row.
            if (code.IsNullOrWhiteSpace())
            {
                AddError(rowNum, message);
            }
            return code;
        }
        // The whole name must match exactly, so surrounding spaces or a different case make it a
        // miss.
        var target = ProjectAttributes.Find(a => a.Name == name && a.Type == type && !a.IsDisabled);
        if (target == null)
        {
            AddError(rowNum, message);
            attributeIdDic.Add(key, string.Empty);
            return string.Empty;
        }

        attributeIdDic.Add(key, target.Code);
        return target.Code;
    }
    private IUserInfo CheckAndGetUserInfo(string account, int rowNum, string message)
    {
        // All whitespace is removed, inner spaces included, before looking up the users' ids and
        // emails, so " a " finds the user keyed "a".
        var key = Regex.Replace(account, @"\s", string.Empty);
        if (!userAccountIdDic.ContainsKey(key))
        {
            AddError(rowNum, message);
            return null;
        }

        var user = userAccountIdDic[key];
        // A disabled user is still returned but reported, with the message's ending changed from
        // not matched to disabled.
        if (user.IsDisabled)
        {
            message = message.Replace("没有匹配到", "已禁用");
            AddError(rowNum, message);
        }

        return user;
    }
}
