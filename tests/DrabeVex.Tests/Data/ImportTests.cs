/*
 * Writes small xlsx workbooks in memory with NPOI and runs them through the user, org and project
 * import services taken from a shared database fixture. Each service works in two steps: a Read
 * call parses the stream, then a Convert call checks the rows against the database and returns
 * models or per-row errors. Other tests check that a file with another template's headers is
 * refused, how rows appended under an existing project are filtered, and the order of the org
 * export.
 */
using DrabeVex.Application.Exceptions;
using DrabeVex.Models;
using DrabeVex.Services;
using NPOI.XSSF.UserModel;

namespace DrabeVex.Tests.Data;

/// <summary>
/// The import services' checks, on files in the template layout: title, then required/optional,
/// then the headers on the third row, then one row a line. In the files with errors the first data
/// row (Excel row 4) is good, the next ones are not.
/// </summary>
public class ImportTests(ImportTests.Db db) : IClassFixture<ImportTests.Db>
{
    /// <summary>
    /// Seeded once for the whole class through IClassFixture, so every test reads the same
    /// department d1, user u1 in d1 and four attributes. The project rows name the attributes T, G,
    /// L and C, and the good-project test expects them back as the codes t, g, l and c.
    /// </summary>
    public class Db : DataFixture
    {
        public Db()
        {
            Sql("""
                insert into organization_info (org_number, type, org_status, org_name) values ('d1', 1, 1, 'D1');
                insert into user_info (user_id, name, user_status, org_number) values ('u1', 'U1', 1, 'd1');
                insert into project_attribute (type, name, code) values (10, 'T', 't'), (50, 'G', 'g'), (30, 'L', 'l'), (40, 'C', 'c');
                """).Wait();
        }
    }

    /// <summary>
    /// Sheet row 1 is never created, so it stays blank. A cell is written as a date when its value
    /// is a DateTime and is cast to string otherwise, so any other value type throws
    /// InvalidCastException.
    /// </summary>
    private static MemoryStream File(IEnumerable<string> headers, params object[][] rows)
    {
        var workbook = new XSSFWorkbook();
        var sheet = workbook.CreateSheet("导入模板");
        sheet.CreateRow(0).CreateCell(0).SetCellValue("模版");
        // Prepending the headers and adding 2 to each index puts, for File(h, a, b), h at row 2, a
        // at row 3 and b at row 4. Excel counts these from 1 as rows 3, 4 and 5, and the error
        // messages use that number.
        foreach (var (values, index) in rows.Prepend(headers.ToArray<object>()).Select((r, i) => (r, i + 2)))
        {
            var row = sheet.CreateRow(index);
            for (var c = 0; c < values.Length; c++)
            {
                if (values[c] is DateTime date) row.CreateCell(c).SetCellValue(date);
                else row.CreateCell(c).SetCellValue((string)values[c]);
            }
        }
        var stream = new MemoryStream();
        // Passing true leaves the MemoryStream open after the write, and rewinding it lets the
        // reader start at the first byte.
        workbook.Write(stream, true);
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// The org header list is taken from each header's Name, while the user and project lists use
    /// Field.
    /// </summary>
    private static readonly IEnumerable<string> UserHeaders = UserImportModel.GetHeaders().Select(h => h.Field);
    private static readonly IEnumerable<string> OrgHeaders = OrgImportModel.GetHeaders().Select(h => h.Name);
    private static readonly IEnumerable<string> ProjectHeaders = ProjectImportModel.GetHeaders().Select(h => h.Field);

    [Fact]
    public async Task User_rows_with_a_bad_account_or_phone_an_existing_account_or_a_wrong_department_name_are_reported()
    {
        var service = db.Get<IUserImportService>();
        // The second data row (Excel row 5) has an account with a space and capitals and a
        // five-digit phone. The third row (row 6) reuses the seeded account u1 and gives Sales as
        // the name of d1, whose seeded name is D1.
        var rows = service.ReadUsersFromExcel(File(UserHeaders,
            ["1", "amy", "Amy", "", "d1", "D1", "u1", "U1", "13800000000"],
            ["2", "Bad Guy", "Bad", "", "d1", "D1", "", "", "12345"],
            ["3", "u1", "U1", "", "d1", "Sales"]));

        var result = await service.ConvertToUserModel(rows);

        Assert.Equal([
            "第5行---错误信息:用户账号格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_)",
            "第5行---错误信息:手机号格式不正确;",
            "第6行---错误信息:账号 u1 已存在;",
            "第6行---错误信息:部门编码 d1 部门名称与部门编码对应的名称不匹配;",
        ], result.Errors);
        // The first row is valid, yet no user comes back once any row has errors.
        Assert.Empty(result.Users);
    }

    [Fact]
    public async Task An_org_row_without_a_name_and_with_a_bad_code_is_reported()
    {
        var service = db.Get<IOrgImportService>();
        // Row numbers 1 and 1.1 set the tree. The second row has an empty name and a code with a
        // space and capitals.
        var rows = service.ReadOrgsFromExcel(File(OrgHeaders, ["1", "d9", "D9"], ["1.1", "D 10", ""]));

        var result = await service.ConvertToOrgModel(rows);

        Assert.Equal([
            "第5行---错误信息:部门名称不能为空;",
            "第5行---错误信息:部门编码格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_);",
        ], result.Errors);
        Assert.Empty(result.Orgs);

        var good = db.Get<IOrgImportService>();
        // On a valid file, the 1.1 row takes the code of row 1 as its parent, and row 1 has none.
        var orgs = (await good.ConvertToOrgModel(good.ReadOrgsFromExcel(File(OrgHeaders, ["1", "d9", "D9"], ["1.1", "d10", "D10"])))).Orgs;
        Assert.Equal([null, "d9"], orgs.Select(o => o.ParentOrgNumber));
    }

    [Fact]
    public async Task A_project_row_with_an_unknown_assigner_and_a_later_end_than_its_parent_is_reported()
    {
        var service = db.Get<IProjectImportService>();
        var end = DateTime.Today.AddYears(1);
        var rows = service.ReadProjectsFromExcel(File(ProjectHeaders,
            ["1", "Top", "u1", "T", "G", "L", "C", "aim", "u1", "", "", end, "", "u1"],
            ["1.1", "Sub", "ghost", "T", "G", "L", "C", "aim", "u1", "", "", end.AddDays(1), "", "u1"]));

        var result = await service.ConvertToProjectModel(rows);

        // Errors are keyed by Excel row. Only key 5 is present, so the first data row passed, and
        // both faults of row 5 are listed under it.
        Assert.Equal([5], result.ErrorModels.Keys);
        Assert.Equal(["完成时间大于父级项目完成时间", "指令人 ghost 没有匹配到"], result.ErrorModels[5]);
    }

    [Fact]
    public async Task Good_project_rows_become_models_with_codes_parents_and_the_responsible_persons_unit()
    {
        var service = db.Get<IProjectImportService>();
        var end = DateTime.Today.AddYears(1);
        var rows = service.ReadProjectsFromExcel(File(ProjectHeaders,
            ["1", "Top", "u1", "T", "G", "L", "C", "aim", "u1", "", "u1", end, "", "u1"],
            ["1.1", "Sub", "u1", "T", "G", "L", "C", "aim", "u1", "", "", end, "", "u1"]));

        var projects = (await service.ConvertToProjectModel(rows)).Projects;

        var (top, sub) = (projects[0], projects[1]);
        // The sub row's parent is the top row's Puid, and its number 1.1 gives it level 2.
        Assert.Equal((top.Puid, 2), (sub.ParentPuid, sub.IdLevel));
        // The unit is d1, the seeded department of u1. Column 10's u1 is turned into the user's
        // name, U1.
        Assert.Equal(("t", "l", "c", "d1"), (top.TypeCode, top.LevelCode, top.CategoryCode, top.AccountabilityUnitId));
        Assert.Equal(["g"], top.GroupCodes);
        Assert.Equal(["G"], top.GroupNames);
        Assert.Equal(["U1"], top.OtherPersonLiableNames);
    }

    [Fact]
    public void Rows_appended_under_an_existing_project_keep_the_top_rows_that_have_no_parent()
    {
        var result = new ProjectsImportResult { AppendProjectDict = new Dictionary<string, string> { ["new-top"] = "existing" } };
        var projects = new[]
        {
            new ImportProjectModel { Puid = "new-top" },
            new ImportProjectModel { Puid = "child", ParentPuid = "new-top" },
            new ImportProjectModel { Puid = "other-top" },
        };

        // The top row mapped in AppendProjectDict is dropped and its child is moved under the
        // existing project. A top row that is not in the map stays with no parent.
        var kept = result.FilterAppendProjects(projects).ToList();

        Assert.Equal([("child", "existing"), ("other-top", null)], kept.Select(p => (p.Puid, p.ParentPuid)));
    }

    [Fact]
    public void A_file_with_another_templates_headers_is_refused()
    {
        // Each reader gets a file with another template's header row and no data rows, and throws
        // before any conversion.
        Assert.Throws<PreconditionException>(() => db.Get<IUserImportService>().ReadUsersFromExcel(File(OrgHeaders)));
        Assert.Throws<PreconditionException>(() => db.Get<IOrgImportService>().ReadOrgsFromExcel(File(ProjectHeaders)));
        Assert.Throws<PreconditionException>(() => db.Get<IProjectImportService>().ReadProjectsFromExcel(File(UserHeaders)));
    }

    [Fact]
    public void The_org_export_lists_the_tree_in_order_and_leaves_out_an_org_whose_path_is_not_refreshed_yet()
    {
        var orgs = new DrabeVex.Domain.OrganizationInfo[]
        {
            new() { OrgNumber = "r", OrgName = "R", OrgFullPath = "R" },
            new() { OrgNumber = "c", OrgName = "C", ParentOrgNumber = "r", OrgFullPath = "R/C" },
            new() { OrgNumber = "s", OrgName = "S", ParentOrgNumber = "r" },
        };

        // Org s has no OrgFullPath and is left out; r is numbered 1 and its child c is numbered
        // 1.1.
        var rows = DrabeVex.Controllers.OrgImportController.GetOrderedOrgs(orgs).ToList();

        Assert.Equal(["r:1", "c:1.1"], rows.Select(o => $"{o.OrgNumber}:{o.RowNumber}"));
    }
}
