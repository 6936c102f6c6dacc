/*
 * Seeds four top-level projects straight into project, project_search and project_report_search,
 * then sends search, count, report and index commands through app.Sender and checks the ids,
 * counts, rows and Excel cells they give back. The seeded rows are shared by every test in the
 * class, so the first three tests read the same data. The report test adds a schedule for p1 and
 * refreshes the report before searching it. The sub-project test writes its own rows and waits for
 * the index row, because that row is written after the command returns.
 */
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using NPOI.XSSF.UserModel;

namespace DrabeVex.Tests.Application;

/// <summary>
/// Projects 1 to 4 (top level, each with its own report row), searched as the administrator and
/// as alice, a stakeholder of 1, 3 and 4 only.
/// </summary>
public class ProjectSearchTests(AppFixture<ProjectSearchTests> app) : IClassFixture<AppFixture<ProjectSearchTests>>, IAsyncLifetime
{
    public async Task InitializeAsync()
    {
        await using var db = app.Db();
        // xUnit calls InitializeAsync once per test, but the fixture's database lives for the
        // whole class, so the rows are written only by the first test that runs.
        if (await db.ExecuteScalarAsync<int>("select count(*) from project where id = 1") > 0) return;
        // Alice is a stakeholder of 1, 3 and 4, and 4 is still un-issued. By creation date the
        // newest is 4, then 3, 2 and 1. By end date the order is 4 (Jun), 2 (Jul), 3 (Aug), 1
        // (Sep).
        var rows = new[]
        {
            new { Id = 1L, Created = new DateTime(2024, 1, 1), EndOn = new DateTime(2024, 9, 1), Type = "t1", Status = "in-flowing", Words = "alpha budget", Stakeholders = "alice", Issuers = "bob" },
            new { Id = 2L, Created = new DateTime(2024, 2, 1), EndOn = new DateTime(2024, 7, 1), Type = "t1", Status = "in-flowing", Words = "beta", Stakeholders = "bob", Issuers = "bob" },
            new { Id = 3L, Created = new DateTime(2024, 3, 1), EndOn = new DateTime(2024, 8, 1), Type = "t2", Status = "completed", Words = "alpha", Stakeholders = "alice", Issuers = "bob" },
            new { Id = 4L, Created = new DateTime(2024, 4, 1), EndOn = new DateTime(2024, 6, 1), Type = "t1", Status = "un-issued", Words = "alpha", Stakeholders = "alice bob", Issuers = "bob" },
        };
        foreach (var r in rows)
        {
            // The puid 'p' || Id gives 'p1', which the report test's schedule refers to. Setting
            // ancestor_id to the project's own id with level 1 makes each project top level. The
            // title is the search words.
            await db.ExecuteAsync(@"insert into project (id, puid, ancestor_id, id_level, title, type_code, status, show_status, created_on, end_on)
                values (@Id, 'p' || @Id, @Id, 1, @Words, @Type, 0, 0, @Created, @EndOn)", r);
            // As the index writer stores them: the terms cast to tsvector.
            const string values = "@Words::tsvector, ''::tsvector, @Type::tsvector, @Status::tsvector, @Stakeholders::tsvector, @Issuers::tsvector";
            await db.ExecuteAsync($"insert into project_search (id, keywords, targets, types, statuses, stakeholders, issuers) values (@Id, {values})", r);
            // The report search row carries the same terms as the search row, plus ancestor_id.
            await db.ExecuteAsync($"insert into project_report_search (id, ancestor_id, keywords, targets, types, statuses, stakeholders, issuers) values (@Id, @Id, {values})", r);
        }
    }

    public Task DisposeAsync() => Task.CompletedTask;

    [Fact]
    public async Task The_administrator_pages_through_the_projects_of_a_type_newest_first()
    {
        // Type t1 matches projects 1, 2 and 4. Newest first, a limit of 2 gives page 1 as 4, 2 and
        // page 2 as 1.
        var query = new SearchProjectsQuery { CurrentUserId = "drabevex", Types = ["t1"], Limit = 2 };

        Assert.Equal(new[] { 4L, 2L }, await app.Sender.Send(query));
        query.Page = 2;
        Assert.Equal(new[] { 1L }, await app.Sender.Send(query));
        // The count ignores paging, so it is 3.
        Assert.Equal(3, await app.Sender.Send(new SearchProjectsCountQuery { CurrentUserId = "drabevex", Types = ["t1"] }));
        // Both statuses select 1, 2 and 4. Ordered by end date they come out Jun 1, Jul 1, Sep 1,
        // which is 4, 2, 1.
        Assert.Equal(new[] { 4L, 2L, 1L }, await app.Sender.Send(new SearchProjectsQuery { CurrentUserId = "drabevex", Statuses = ["in-flowing", "un-issued"], Order = ProjectOrder.EndOn }));
    }

    [Fact]
    public async Task A_user_finds_only_the_projects_they_take_part_in_and_not_those_still_unissued_by_others()
    {
        // Alice takes part in two t1 projects, 1 and 4, but 4 is un-issued and issued by bob, so
        // only 1 is found.
        Assert.Equal(new[] { 1L }, await app.Sender.Send(new SearchProjectsQuery { CurrentUserId = "alice", Types = ["t1"] }));
        // "alpha" matches 1, 3 and 4. Dropping the un-issued 4 leaves 3 (created in March) ahead
        // of 1 (created in January).
        Assert.Equal(new[] { 3L, 1L }, await app.Sender.Send(new SearchProjectsQuery { CurrentUserId = "alice", Q = "alpha" }));
        // Bob is named as issuer of all three t1 projects, yet the count is 2.
        Assert.Equal(2, await app.Sender.Send(new SearchProjectsCountQuery { CurrentUserId = "bob", Types = ["t1"] }));
    }

    [Fact]
    public async Task A_users_report_holds_the_projects_they_find_with_their_schedules_as_rows_and_in_the_Excel()
    {
        await using (var db = app.Db())
        {
            // A process schedule, as its approved form (type 50) leaves it.
            await db.ExecuteAsync(@"insert into audit_info (id, title, audit_type, status) values ('s1', 'weekly check', 50, 20);
                insert into project_schedule (project_puid, audit_id, title, status, show_status, end_on) values ('p1', 's1', 'weekly check', 20, 20, '2024-08-01')");
        }
        // The refresh runs after the schedule is written, and the expected report holds that
        // schedule.
        await app.Sender.Send(new RefreshProjectReportCommand());
        var ids = await app.Sender.Send(new SearchProjectReportsQuery { CurrentUserId = "alice", Q = "alpha", Limit = int.MaxValue });

        // No is a position after sorting by end date, not the id. Project 3 ends Aug 1 and becomes
        // "1". Project 1 ends Sep 1 and becomes "2", and its one schedule becomes "2#1".
        var report = (await app.Sender.Send(new GetProjectReportQuery { Ids = ids.ToArray() })).ToList();

        // By end date, each project followed by its schedules.
        Assert.Equal(new[] { ("1", "alpha"), ("2", "alpha budget"), ("2#1", "weekly check") }, report.Select(p => (p.No, p.Title)));
        Assert.True(ReportHelper.GetReportExcelStream(report, "alice").Length > 0);
    }

    [Fact]
    public async Task The_report_search_row_of_a_sub_project_holds_its_own_leader_source_and_target()
    {
        var tree = new ProjectIdTree();
        // The top id is 7 times the smallest child id of root 0, and sub is the smallest child id
        // of top. Both come from ProjectIdTree.
        var top = 7 * tree.MinSonOf(0);
        var sub = tree.MinSonOf(top);
        await using (var db = app.Db())
        {
            await db.ExecuteAsync(@"insert into project (id, puid, ancestor_id, id_level, title, type_code, status, show_status, leader_id, from_source_code, target)
                values (@top, 'top7', @top, 1, 'plan', 't7', 0, 0, 'lena', 'src-a', 'scale'), (@sub, 'sub7', @top, 2, 'step', 't7', 0, 0, 'omar', 'src-b', 'growth')", new { top, sub });
        }

        // Only the sub-project is indexed. Its row must hold its own leader, source and target,
        // not those of its top project.
        await app.Sender.Send(new WriteProjectIndexCommand { Id = sub });

        // The expected value is each term in tsvector text form, joined by '|'.
        Assert.Equal("'omar'|'src-b'|'growth'", await app.Until<string>(
            "select concat_ws('|', leaders, from_sources, targets) from project_report_search where id = @sub", new { sub }, r => r != null));
    }

    [Fact]
    public void The_report_shows_a_receipts_score_once_it_is_approved_and_not_before()
    {
        // Every row needs a receipt, is completed and scores 8. Only the audit status differs.
        ProjectReport Row(string no, AuditStatus status) => new()
        {
            No = no, Puid = "p" + no, Title = "t" + no, IsNeedReceipt = true, Status = ProjectStatus.Completed, AuditStatus = status, Score = 8
        };

        var sheet = new XSSFWorkbook(ReportHelper.GetReportExcelStream(
            [Row("1", AuditStatus.Approved), Row("2", AuditStatus.UnSubmitted), Row("3", AuditStatus.Reviewing)], "alice")).GetSheetAt(0);

        // The score column is found by its header text in row 0, not by a fixed index.
        var score = sheet.GetRow(0).Cells.Single(c => c.ToString() == "完成质量").ColumnIndex;
        // Data rows 1 to 3 follow the input order, and a missing cell reads as "". Only the
        // approved row shows its score.
        Assert.Equal(["8", "", ""], new[] { 1, 2, 3 }.Select(r => sheet.GetRow(r).GetCell(score)?.ToString() ?? ""));
    }
}
