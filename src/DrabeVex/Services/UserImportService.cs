/*
 * Imports users from an Excel workbook in three steps. ReadUsersFromExcel turns sheet rows into
 * UserImportModel objects. ConvertToUserModel validates them against each other, existing users
 * and organizations, an account blacklist and a user-count limit. Save then sends an upsert
 * command per user to the actor service. Validation helpers do not throw: each appends a message
 * to the shared err_info list, and ConvertToUserModel returns an empty user list whenever that
 * list is non-empty. InitCheckDictAsync must fill the lookup dictionaries before any per-row check
 * runs, which ConvertToUserModel does first.
 */
using System.Text.RegularExpressions;
using Dapper;
using Dapper.Smoothie;
using NorvoRix.Actors;
using Mapster;
using DrabeVex;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Repositories;
using MediatR;
using Microsoft.Extensions.Logging;
using NodaTime;
using Wangkanai.Extensions;

namespace DrabeVex.Services;

public class UserImportService : IUserImportService
{
    /// <summary>
    /// Allowed values for the education and gender columns. Cell text is trimmed before comparison,
    /// and the lists are joined with "、" for error messages.
    /// </summary>
    public static readonly string[] CertLevels = new string[] { "小学", "初中", "中专/高中", "专科", "本科", "硕士研究生", "博士研究生", "其他" };
    public static readonly string[] Genders = new string[] { "男", "女", "保密" };

    private readonly IDbContext _db;
    private readonly ILogger<UserImportService> _logger;
    private readonly INorvoRixActorService _actor;
    /// <summary>
    /// Every Check helper and CheckUserLimit append to this list, and ConvertToUserModel returns it
    /// as the error list.
    /// </summary>
    private readonly List<string> err_info = new();
    private readonly ISender _sender;

    /// <summary>
    /// Keyed by the org_number stored in the database, holding only the organizations whose numbers
    /// appear in the import.
    /// </summary>
    private Dictionary<string, OrganizationInfo> orgIdDic = new Dictionary<string, OrganizationInfo>();
    /// <summary>
    /// Holds only users that already exist in the database. It drives the "account already exists"
    /// check.
    /// </summary>
    private Dictionary<string, IUserInfo> userIdDic = new Dictionary<string, IUserInfo>();
    /// <summary>
    /// Starts with the database users and is then overlaid with the import rows themselves. A
    /// manager account created in the same import therefore counts as existing.
    /// </summary>
    private Dictionary<string, IUserInfo> userDic = new();
    private HashSet<string> userIdblacklist = new HashSet<string>();

    public UserImportService(IDbContext db, ILogger<UserImportService> logger, INorvoRixActorService actor, ISender sender)
    {
        _db = db;
        _logger = logger;
        _actor = actor;
        _sender = sender;
    }

    /// <summary>
    /// Returns an empty list instead of throwing when the stream cannot be opened as an .xlsx
    /// workbook.
    /// </summary>
    public IEnumerable<UserImportModel> ReadUsersFromExcel(System.IO.Stream stream)
    {
        var models = new List<UserImportModel>();
        NPOI.SS.UserModel.IWorkbook workbook = null;
        try
        {
            workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
        }
        catch (Exception)
        {
            return models;
        }

        // 新版本模板使用名称“导入模板”，兼容旧模板，如果未找到相应名称的sheet，默认使用第一个sheet
        var sheet = workbook.GetSheet("导入模板") ?? workbook.GetSheetAt(0);
        if (sheet == null)
        {
            throw new PreconditionException("文档读取异常");
        }

        // The header row must match UserImportModel's fields before any data is read.
        sheet.ValidateFileHeaders(UserImportModel.GetHeaders().Select(h => h.Field), UserImportModel.HeaderTitle);

        // Data starts at zero-based row index 3. No stores the 1-based Excel row number, so index
        // 3 becomes row 4 in error messages.
        for (int i = 3; i <= sheet.LastRowNum; i++)
        {
            var model = new UserImportModel();

            if (sheet.GetRow(i) != null)
            {
                model.No = i + 1;

                var row = sheet.GetRow(i);
                var cell = row.GetCell(0);
                
                // The first row whose first cell holds a formula ends the read, and the rows
                // collected so far are returned.
                if (cell != null && cell.CellType == NPOI.SS.UserModel.CellType.Formula)
                {
                    return models;
                }
                
                model.RowNumber = cell?.ToString() ?? string.Empty;
                model.UserId = sheet.GetRow(i).GetCell(1)?.ToString();
                model.Name = sheet.GetRow(i).GetCell(2)?.ToString();
                model.EmployeeNumber = sheet.GetRow(i).GetCell(3)?.ToString();
                model.OrgNumber = sheet.GetRow(i).GetCell(4)?.ToString();
                model.OrgName = sheet.GetRow(i).GetCell(5)?.ToString();
                model.ManagerUserId = sheet.GetRow(i).GetCell(6)?.ToString();
                model.ManagerUserName = sheet.GetRow(i).GetCell(7)?.ToString();
                model.Mobile = sheet.GetRow(i).GetCell(8)?.ToString();
                model.Email = sheet.GetRow(i).GetCell(9)?.ToString();
                model.IdNumber = sheet.GetRow(i).GetCell(10)?.ToString();
                model.Gender = sheet.GetRow(i).GetCell(11)?.ToString();
                model.CertLevel = sheet.GetRow(i).GetCell(12)?.ToString();
                model.Position = sheet.GetRow(i).GetCell(13)?.ToString();
                model.Tel = sheet.GetRow(i).GetCell(14)?.ToString();
                model.UserType = sheet.GetRow(i).GetCell(15)?.ToString();
                model.Status = sheet.GetRow(i).GetCell(16)?.ToString();
                model.Description = sheet.GetRow(i).GetCell(17)?.ToString();
                
                // Any status other than 离职, including a blank cell, maps to Normal.
                if(model.Status != "离职")
                {
                    model.UserStatus = UserStatus.Normal;
                }
                else
                {
                    model.UserStatus = UserStatus.Disabled;
                }

                // A row is kept only if at least one of row number, account, org number or name is
                // filled; fully blank rows are dropped.
                if (!model.RowNumber.IsNullOrWhiteSpace()
                    || !model.UserId.IsNullOrWhiteSpace()
                    || !model.OrgNumber.IsNullOrWhiteSpace()
                    || !model.Name.IsNullOrWhiteSpace())
                {
                    models.Add(model);
                }
            }
        }

        return models;
    }

    public async Task<UsersImportResult> ConvertToUserModel(IEnumerable<UserImportModel> excelModels, bool shouldOverwrite = false)
    {
        //创建一个上下文用来取用户和部门的信息（这里会修改部门编号相同，但名称不同的对应）
        await InitCheckDictAsync(excelModels);
        var blankCheckField = new HashSet<string>(excelModels.Select(x => x.UserId).Distinct().Where(x => x.IsNullOrWhiteSpace()));
        foreach (var excel_model in excelModels)
        {
            // The per-row checks do not stop on the first failure, so one row can report several
            // messages.
            CheckEmpty(excel_model.RowNumber, $"第{excel_model.No}行---错误信息:序号不能为空;");
            CheckEmpty(excel_model.UserId, $"第{excel_model.No}行---错误信息:账号不能为空;");
            if (excel_model.UserId.IsNotNullAndWhiteSpace())
            {
                CheckField(() => excel_model.UserId.IsValidNo(), $"第{excel_model.No}行---错误信息:用户账号格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)");
                CheckField(() => !userIdblacklist.Contains(excel_model.UserId), $"第{excel_model.No}行---错误信息:用户账号不允许使用;");
                // The length is measured after trimming, so " a " fails.
                CheckField(() => excel_model.UserId?.Trim().Length >= 2, $"第{excel_model.No}行---错误信息:用户账号最少 2 位;");
            }
            
            CheckEmpty(excel_model.Name, $"第{excel_model.No}行---错误信息:姓名不能为空;");
            if (excel_model.Mobile.IsNotNullAndWhiteSpace())
            {
                CheckField(() => excel_model.Mobile.IsPhoneNumber(), $"第{excel_model.No}行---错误信息:手机号格式不正确;");
            }

            if (excel_model.IdNumber.IsNotNullAndWhiteSpace())
            {
                CheckField(() => excel_model.IdNumber.IsIdNumber(), $"第{excel_model.No}行---错误信息:身份证号格式不正确;");
            }

            if (excel_model.Gender.IsNotNullAndWhiteSpace())
            {
                CheckField(() => Genders.Contains(excel_model.Gender.Trim()), $"第{excel_model.No}行---错误信息:性别只能为{Genders.Join("、")};");
            }
            
            if (excel_model.CertLevel.IsNotNullOrWhiteSpace())
            {
                CheckField(() => CertLevels.Contains(excel_model.CertLevel.Trim()), $"第{excel_model.No}行---错误信息:学历只能为{CertLevels.Join("、")};");
            }

            if (excel_model.Email.IsNotNullAndWhiteSpace())
            {
                CheckField(() => excel_model.Email.IsEmail(), $"第{excel_model.No}行---错误信息:邮箱格式不正确;");
            }

            if (excel_model.Status.IsNotNullAndWhiteSpace())
            {
                CheckField(() => new[] { "在职", "离职" }.Contains(excel_model.Status), $"第{excel_model.No}行---错误信息:用户状态只能为在职、离职;");
            }
            
            if (excel_model.Tel.IsNotNullAndWhiteSpace())
            {
                CheckField(() => excel_model.Tel.IsPhoneNumber() || excel_model.Tel.IsTel(), $"第{excel_model.No}行---错误信息:电话号码格式不正确;");

            }

            if (excel_model.ManagerUserId.IsNotNullAndWhiteSpace())
            {
                // The manager must be in userDic, meaning either an existing database user or
                // another row of this import.
                CheckField(() => userDic.ContainsKey(excel_model.ManagerUserId), $"第{excel_model.No}行---错误信息:直属上级账号 {excel_model.ManagerUserId} 不存在;");
                if (userDic.ContainsKey(excel_model.ManagerUserId))
                {
                    var managerUser = userDic[excel_model.ManagerUserId];
                    // A mismatching manager name is reported, yet the model's name is still
                    // replaced with the known name.
                    if (excel_model.ManagerUserName.IsNotNullAndWhiteSpace() && managerUser.Name != excel_model.ManagerUserName)
                    {
                        err_info.Add($"第{excel_model.No}行---错误信息:直属上级账号 {managerUser.UserId} 关联用户姓名为 {managerUser.Name}，与导入值 {excel_model.ManagerUserName} 不一致;");
                    }
                    excel_model.ManagerUserName = userDic[excel_model.ManagerUserId].Name;
                }
            }
            
            CheckEmpty(excel_model.OrgName, $"第{excel_model.No}行---错误信息:部门名称不能为空;");
            CheckEmpty(excel_model.OrgNumber, $"第{excel_model.No}行---错误信息:部门编码不能为空;");
            if (excel_model.OrgNumber.IsNotNullAndWhiteSpace())
            {
                CheckField(() => excel_model.OrgNumber.IsValidNo(), $"第{excel_model.No}行---错误信息:部门编码格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_);");
            }
        }

        // Duplicates are checked across all rows and reported into the same err_info list.
        excelModels.CheckDuplicatedRows(x => x.RowNumber, "序号", err_info);
        excelModels.CheckDuplicatedRows(x => x.UserId, "账号", err_info);
        excelModels.CheckDuplicatedRows(x => x.EmployeeNumber, "员工编号", err_info);


        //检查序号是否具备完整的对应父级
        foreach (var item in excelModels)
        {
            if (item.RowNumber.IsNotNullAndWhiteSpace())
            {
                // Row numbers are dot-separated integers such as "1.2.3". "1..2" or "1.a" fail,
                // with one message for each bad segment.
                var list = item.RowNumber.Split(".");
                foreach (var n in list)
                {
                    if (!Int32.TryParse(n, out _))
                    {
                        err_info.Add($"第{item.No}行---错误信息:用户序号包含非数字,或者“.”前后的数字不完整;");
                    }
                }
            }
        }

        // DefaultIfEmpty(0) lets an empty import give maxLevel 0, so the loop is skipped. For each
        // level i, every row at level i+1 needs a level-i row whose RowNumber plus "." prefixes
        // its own. For example, "2.3" passes only if some level-i row is "2".
        int maxLevel = excelModels.Select(x => x.NumberLevel).DefaultIfEmpty(0).Max();
        for (var n = 0; n < maxLevel; n++)
        {
            int i = n + 1;
            var current = excelModels.Where(x => x.NumberLevel == i);
            var nextLevelList = excelModels.Where(x => x.NumberLevel == (i + 1));
            foreach (var sub in nextLevelList)
            {
                if (!current.Any(x => sub.RowNumber.StartsWith(x.RowNumber + ".")))
                {
                    err_info.Add($"第{sub.No}行---错误信息:部门序号没有父级序号;");
                }
            }
        }

        var models = new List<UserImportModel>();

        foreach (var m in excelModels)
        {
            // Each row is validated and returned as a copy made with Adapt, not the input object.
            var newM = m.Adapt<UserImportModel>();

            // When overwriting is allowed, existing accounts are not an error and Save upserts
            // them.
            if (!shouldOverwrite)
            {
                CheckAndGetUserInfo(newM, $"第{m.No}行---错误信息:账号 {newM.UserId} 已存在;");
            }
            
            CheckAndGetOrgInfo(newM, $"第{m.No}行---错误信息:部门编码 {newM.OrgNumber} 没有匹配到;");
            
            models.Add(newM);
        }

        // Any validation error returns early, so the database count and the
        // CheckAddUserCountCommand in CheckUserLimit run only for otherwise valid imports.
        if (err_info.Count > 0)
        {
            return new UsersImportResult(new List<UserImportModel>(), err_info);
        }

        await CheckUserLimit(models);
        
        if (err_info.Count > 0)
        {
            return new UsersImportResult(new List<UserImportModel>(), err_info);
        }        

        return new UsersImportResult(models, err_info);
    }

    /// <summary>
    /// Computes how many users would become active and asks the limit command whether that many can
    /// be added.
    /// </summary>
    private async Task CheckUserLimit(IEnumerable<UserImportModel> models) 
    {
        // userDic also holds the import rows, so this set includes new accounts as well as
        // existing ones. The query then counts which of them are already enabled. For example, 5
        // Normal rows of which 3 are enabled in vw_user_info gives 5 - 3 + 0 = 2 users to add.
        var existNormalUsers = models.Where(m => m.UserStatus == UserStatus.Normal && userDic.ContainsKey(m.UserId)).Select(u => u.UserId).ToArray();
        using var conn = _db.GetConnection("Default");
        var existNormalCount = await conn.ExecuteScalarAsync<int>("select count(*) from vw_user_info where is_disabled = false and user_id=ANY(@UserIds)", new { UserIds = existNormalUsers });
        var incomingNormalUserCount = models.Where(m => m.UserStatus == UserStatus.Normal && !userDic.ContainsKey(m.UserId)).Count();
        var addNormalUsersCount = existNormalUsers.Count() - existNormalCount + incomingNormalUserCount;
        // Imports that add no active users skip the limit check.
        if(addNormalUsersCount > 0) 
        {
            var result = await _sender.Send(new CheckAddUserCountCommand{ AddUserCount = addNormalUsersCount });
            if (!result.IsOk)
                err_info.Add(result.Message);
        }
    }

    private void CheckEmpty(string? sth, string message)
    {
        if (sth.IsNullOrWhiteSpace())
        {
            err_info.Add(message);
        }
    }

    private void CheckField(Func<bool> isValid, string message)
    {
        if (!isValid())
        {
            err_info.Add(message);
        }
    }

    private void CheckAndGetUserInfo(UserImportModel model, string message)
    {
        if (model.UserId.IsNullOrWhiteSpace())
        {
            return;
        }

        // All whitespace is stripped before the lookup, so "ab c" matches the stored account
        // "abc".
        var userId = Regex.Replace(model.UserId, @"\s", string.Empty);
        if (userIdDic.ContainsKey(userId))
        {
            err_info.Add(message);
        }
    }

    private void CheckAndGetOrgInfo(UserImportModel model, string message)
    {
        if (model.OrgNumber.IsNullOrWhiteSpace())
        {
            return;
        }

        var orgId = Regex.Replace(model.OrgNumber, @"\s", string.Empty);

        // An unknown org number adds the "没有匹配到" message and stops here.
        if (!orgIdDic.ContainsKey(orgId))
        {
            err_info.Add(message);
            return;
        }

        var org = orgIdDic[orgId];
        // The disabled check and the name check reuse the same message template by replacing the
        // "没有匹配到" text, so one row can receive both messages. Names are compared trimmed, and a
        // null OrgName always mismatches.
        if (org.OrgStatus == OrgStatus.Disabled)
        {
            message = message.Replace("没有匹配到", "已禁用");
            err_info.Add(message);
        }
        if (org.OrgName.Trim() != model.OrgName?.Trim())
        {
            message = message.Replace("没有匹配到", "部门名称与部门编码对应的名称不匹配");
            err_info.Add(message);
        }
    }

    /// <summary>
    /// Fills orgIdDic, userIdDic, userDic and the blacklist with two database queries and one
    /// MediatR query, then disposes the connection in the finally block.
    /// </summary>
    private async Task InitCheckDictAsync(IEnumerable<UserImportModel> models)
    {
        var conn = _db.GetConnection("Default");
        try
        {
            var orgs = await conn.Where<OrganizationInfo>("org_number=ANY(@OrgNumbers)",
                new { OrgNumbers = models.Select(m => m.OrgNumber?.Trim()).Where(o => o.IsNotNullAndWhiteSpace()).ToArray() }).QueryAsync();
            // If the query returned two rows with the same org_number, ToDictionary would throw.
            orgIdDic = orgs.ToDictionary(x => x.OrgNumber, x => x);

            // Each row contributes its own account and its manager's account, both trimmed, with
            // blanks and duplicates removed.
            var targetUserIds = models.SelectMany(m => new[] { m.UserId?.Trim(), (m.ManagerUserId ?? string.Empty).Trim() })
                .Where(o => o.IsNotNullAndWhiteSpace())
                .Distinct();

            var users = await conn.Where<UserInfo>("user_id=ANY(@UserIds)",
                new { UserIds = targetUserIds.ToArray() }).QueryAsync();
            foreach (var user in users)
            {
                userDic[user.UserId] = user;
                userIdDic[user.UserId] = user;
            }
            // Import rows replace the database entries in userDic only, so manager-name checks
            // compare against the imported name. userIdDic keeps the database version.
            foreach (var userId in targetUserIds)
            {
                // This comparison uses the untrimmed UserId, so a row whose account has
                // surrounding spaces is not added here.
                var m = models.FirstOrDefault(m => m.UserId == userId);
                if (m != null)
                {
                    userDic[userId] = m.Adapt<UserInfo>();
                }
            }

            var blackList = await _sender.Send(new GetUserIdBlacklistQuery());
            userIdblacklist = blackList.ToHashSet();
        }
        finally
        {
            conn?.Dispose();
        }

        
    }

    public Task Save(UsersImportResult usersImportResult, string currentUserId)
    {
        // Illegal results or results without users do nothing.
        if (usersImportResult.IsIllegal || usersImportResult.Users?.Any() != true)
        {
            return Task.CompletedTask;
        }
        // One fixed account id is excluded from the upsert.
        var models = usersImportResult.Users.Where(u => u.UserId != "drabevex");
        foreach (var model in models)
        {
            var cmd = model.MapTo<UpsertUserCommand>();
            cmd.CurrentUserId = currentUserId;
            // No result from _actor.Send is awaited, and the method returns an already completed
            // task.
            _actor.Send(cmd);
        }
        return Task.CompletedTask;
    }
}
