/*
 * Drives the program's pages over HTTP after seeding a shared database once. Seed creates the
 * admin through the setup API and inserts projects, forms and a notice with SQL. SignedIn marks
 * setup done and signs in with a form post, and AssertPages checks the status and the expected
 * fragments for a batch of URLs. Each test that sets the static setup flag clears it again in
 * finally, because the flag is shared with the other tests in the program collection.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Dapper;

namespace DrabeVex.Tests.Pages;

/// <summary>
/// The program's pages, views and view components through its own pipeline: one test per group of
/// pages, each page's status and a piece of what it shows. The pages after setup are opened as an
/// admin signed in with the password, on a project and forms of each type (the forms are rows, as
/// the workflow actors store them).
/// </summary>
[Collection("program")]
public class PageTests(ProgramFixture program)
{
    /// <summary>
    /// The user id used for signing in; the flow step persons, the project owner and the created_by
    /// columns in the seed also name it.
    /// </summary>
    private const string Admin = "pageadmin";

    /// <summary>
    /// Workflow JSON for every seeded form. %C% becomes the current step index: 1 for forms in
    /// review, so their current step is "check" with the admin as its person, and 0 for unsubmitted
    /// forms.
    /// </summary>
    private const string Flow = """{"current":%C%,"steps":[{"name":"start","type":1,"rank":0,"persons":[]},{"name":"check","type":0,"rank":1,"persons":[{"user_id":"pageadmin","name":"页管","status":0}]},{"name":"end","type":2,"rank":2,"persons":[]}]}""";

    /// <summary>
    /// Form data JSON: the project the forms act on, the modification reason that the change diff
    /// shows, and a receipt explanation.
    /// </summary>
    private const string Projects = """{"projects":[{"id":9100000001,"puid":"pg-p1","title":"页面项目","target":"每页都打开","person_liable_id":"pageadmin","person_liable":"页管","type_code":"t","level_code":"l","category_code":"c","group_codes":["g"],"group_names":["群"]}],"modified_reason":"改期","receipt_data":{"receipt_explain":"按期推进"}}""";

    /// <summary>
    /// The admin (made by the setup account through the API, before setup is done), the project
    /// attributes, two projects (a child makes the first show its tree), a form of each type
    /// unsubmitted (*0) and in review at the admin's step (*1), and a notice.
    /// </summary>
    private async Task Seed()
    {
        // The fixture and database are shared, so the first test to seed does the work and later
        // calls stop on finding pg-p1. The admin is made through the setup client, and its
        // password is the one SignedIn posts.
        var installer = program.SetupClient();
        await using var db = program.Db();
        if (await db.ExecuteScalarAsync<bool>("select exists(select 1 from project where puid = 'pg-p1')"))
        {
            return;
        }
        (await installer.PostAsJsonAsync("/api/users/account/setup-admin",
            new { user_id = Admin, user_name = "页管", password = "Passw0rd!", org_number = "pg", org_name = "页部" })).EnsureSuccessStatusCode();

        // Attribute codes t, l, c and g under types 10, 30, 40 and 50 match the projects' type,
        // level, category and group codes. pg-p2 names pg-p1 as parent and ancestor at level 2,
        // which gives pg-p1 a tree. pg-p1 links the in-review issue form and the unsubmitted
        // receipt form as its workflows. The notice is published with an unread user_message
        // (status 0) for the admin.
        await db.ExecuteAsync("""
            insert into project_attribute (type, code, name, rank, is_disabled, created_on)
            values (10, 't', '类', 1, false, now()), (30, 'l', '级', 1, false, now()), (40, 'c', '分', 1, false, now()), (50, 'g', '群', 1, false, now());
            insert into project (id, puid, parent_puid, ancestor_id, id_level, title, target, status, show_status, person_liable_id,
                                 type_code, level_code, category_code, group_codes, workflow_id, receipt_workflow_id, end_on, created_by)
            values (9100000001, 'pg-p1', null, 9100000001, 1, '页面项目', '每页都打开', 20, 20, 'pageadmin', 't', 'l', 'c', '{g}', 'pg-i1', 'pg-r0', '2027-01-31', 'pageadmin'),
                   (9100000002, 'pg-p2', 'pg-p1', 9100000001, 2, '页面子项目', '子目标', 20, 20, 'pageadmin', 't', 'l', 'c', '{g}', null, null, '2027-01-31', 'pageadmin');
            insert into message_info (id, title, content, type, content_type, is_published, is_deleted, created_on)
            values ('pg-m1', '页面通知', '通知正文', 10, 0, true, false, now());
            insert into user_message (id, user_id, message_id, status, created_on) values ('pg-um1', 'pageadmin', 'pg-m1', 0, now());
            """);
        // Eight forms: issue (10), change (11), receipt (20) and schedule (50), each once with
        // status 0 (unsubmitted) and once with status 10 (in review).
        foreach (var (id, type, status, title) in new[]
                 {
                     ("pg-i0", 10, 0, "页面下发未提交"), ("pg-i1", 10, 10, "页面下发审批中"),
                     ("pg-c0", 11, 0, "页面变更未提交"), ("pg-c1", 11, 10, "页面变更审批中"),
                     ("pg-r0", 20, 0, "页面回执未提交"), ("pg-r1", 20, 10, "页面回执审批中"),
                     ("pg-s0", 50, 0, "页面调度未提交"), ("pg-s1", 50, 10, "页面调度审批中"),
                 })
        {
            // code repeats the id, and every form gets the same attachment list and project data,
            // so each page can be checked for the same file name and project title.
            await db.ExecuteAsync("""
                insert into audit_info (id, code, title, audit_type, responsible_person, flow, attachments, data, status, created_by)
                values (@id, @id, @title, @type, 'pageadmin', @flow::jsonb,
                        '{"items":[{"name":"方案.docx","url_path":"/api/files/pg","puid":"pg-p1"}]}'::jsonb, @data::jsonb, @status, 'pageadmin')
                """, new { id, title, type, status, flow = Flow.Replace("%C%", status == 10 ? "1" : "0"), data = Projects });
        }
    }

    /// <summary>Setup done (as the program holds it), and a client signed in as the admin.</summary>
    private async Task<HttpClient> SignedIn()
    {
        await Seed();
        // Set directly on the static flag the program reads; each caller resets it in finally.
        SystemSetup.IsSytemSetupCompleted = true;
        var client = program.Client();
        var signIn = await client.PostAsync("/login", new FormUrlEncodedContent(new Dictionary<string, string> { ["account"] = Admin, ["password"] = "Passw0rd!" }));
        // A redirect means the credentials were accepted, and the later requests on this client
        // depend on this sign-in.
        Assert.Equal(HttpStatusCode.Redirect, signIn.StatusCode);
        return client;
    }

    /// <summary>Each page answers 200 and shows each of its pieces; all failures are listed at once.</summary>
    private static async Task AssertPages(HttpClient client, params (string Url, string[] Pieces)[] pages)
    {
        var failed = new List<string>();
        foreach (var (url, pieces) in pages)
        {
            var response = await client.GetAsync(url);
            var html = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Records the status and at most the first 300 characters of the body (Math.Min
                // covers shorter bodies), and skips this page's fragment checks.
                failed.Add($"{url}: {(int)response.StatusCode} {html[..Math.Min(300, html.Length)]}");
                continue;
            }
            failed.AddRange(pieces.Where(p => !html.Contains(p)).Select(p => $"{url}: no \"{p}\""));
        }
        Assert.Empty(failed);
    }

    [Fact]
    public async Task The_setup_page_asks_for_the_setup_key_then_hosts_the_setup_app()
    {
        var client = program.Client();
        var anonymous = await client.GetAsync("/setup");
        var request = new HttpRequestMessage(HttpMethod.Get, "/setup");
        // The Basic credentials are the setup pass's account and password, joined as
        // account:password and base64-encoded.
        request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes($"{LeanApp.SystemSetupPass.Account}:{LeanApp.SystemSetupPass.Password}")));
        var signedIn = await client.SendAsync(request);
        var page = await signedIn.Content.ReadAsStringAsync();

        // Without credentials the page answers 401 with a sign-in prompt; with them it serves the
        // micro-app shell for the setup app.
        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        Assert.Contains("请使用应用账号和密钥登录", await anonymous.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, signedIn.StatusCode);
        Assert.Contains("id=\"micro-app-container\"", page);
        Assert.Contains("/micro-apps/system-setup/", page);
    }

    [Fact]
    public async Task Pages_open_to_anyone_once_setup_is_done_and_the_others_lead_to_sign_in()
    {
        await Seed();
        // Seed runs before the flag is set, because it creates the admin through the setup API.
        SystemSetup.IsSytemSetupCompleted = true;
        try
        {
            var client = program.Client();
            var dashboard = await client.GetAsync("/dashboard");

            // The redirect keeps the requested path URL-encoded in returnUrl, and the login form
            // below posts back to that same URL.
            Assert.Equal("/login?returnUrl=%2Fdashboard", dashboard.Headers.Location?.OriginalString);
            await AssertPages(client,
                ("/login?returnUrl=%2Fdashboard", ["<form method=\"post\" action=\"/login?returnUrl=%2Fdashboard\"", "name=\"Password\""]),
                ("/error", ["出错了"]),
                ("/common-problem", ["常见问题", "<html"]),
                ("/connect-admin", ["联系管理员"]));
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    [Fact]
    public async Task The_signed_in_pages_open()
    {
        var client = await SignedIn();
        try
        {
            await AssertPages(client,
                ("/pages/audit/home", ["首页"]),
                ("/dashboard", ["欢迎使用 DrabeVex", "<li class=\"active\"><a href=\"/dashboard\">", "<a href=\"/logout\">"]),
                ("/projects", ["项目中心"]),
                ("/messages", ["页面通知", "/messages/pg-um1", "共 1 条"]),
                ("/messages/pg-um1", ["页面通知", "通知正文"]),
                ("/help", ["help_page", "CKEDITOR.replace"]),
                ("/mobile", ["id=\"micro-app-container\"", "/micro-apps/mobile/"]),
                ("/system-management", ["/micro-apps/system-management/", "license_remain_days"]),
                ("/TaskManagement", ["任务管理"]),
                ("/ProjectIssueNew", ["项目下发"]));
            // In the WeWork client (the plug-in is on) the layout has no sign-out link.
            var inWeWork = new HttpRequestMessage(HttpMethod.Get, "/dashboard");
            inWeWork.Headers.UserAgent.ParseAdd("Mozilla/5.0 wxwork/4.1");
            var page = await (await client.SendAsync(inWeWork)).Content.ReadAsStringAsync();
            Assert.Contains("欢迎使用 DrabeVex", page);
            Assert.DoesNotContain("/logout", page);
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    [Fact]
    public async Task The_work_center_lists_open_with_their_tabs_and_pager()
    {
        var client = await SignedIn();
        try
        {
            // Each list page must mark its own tab as active and show the pager and a count badge.
            string[] Listed(string url) => [$"<li class=\"active\"><a href=\"{url}\">", "pagination-bar", "class=\"badge\""];
            await AssertPages(client, new[]
            {
                "/works/workflow-unapproved", "/works/workflow-approved",
                "/works/project-issue-unsent", "/works/project-issue-sending", "/works/project-issue-sent",
                "/works/project-change-unsent", "/works/project-change-sending", "/works/project-change-sent",
                "/works/receipt-unsent", "/works/receipt-sent", "/works/receipt-transferred",
            }.Select(url => (url, Listed(url))).ToArray());
            // The two "new" pages are checked only for the badge.
            await AssertPages(client,
                ("/works/project-issue-new", ["class=\"badge\""]),
                ("/works/project-change-new", ["class=\"badge\""]));
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    [Fact]
    public async Task The_workflow_pages_open_on_forms_unsubmitted_and_in_review()
    {
        var client = await SignedIn();
        try
        {
            // Every workflow page shows its title and the workflow log block; the extra fragments
            // are specific to each page.
            string[] Shows(string title, params string[] more) => [title, "class=\"workflow-logs\"", .. more];
            await AssertPages(client,
                ("/audits/project-issue/pg-i1", Shows("页面下发审批中", "class=\"project-attachments\"", "方案.docx")),
                ("/audits/project-change/pg-c1", Shows("页面变更审批中", "class=\"change-projects-diff\"", "改期")),
                ("/audits/schedule/pg-s1", Shows("页面项目")),
                ("/works/project-issue-audit/pg-i0", Shows("项目下发单", "var auditId = 'pg-i0'")),
                ("/works/project-issue-audit/pg-i1", Shows("页面下发审批中")),
                ("/works/workflow-approve-issue/pg-i0", Shows("页面下发未提交")),
                ("/works/workflow-approve-issue/pg-i1", Shows("页面下发审批中")),
                ("/works/project-change-audit/pg-c0", Shows("项目变更单", "var auditId = 'pg-c0'")),
                ("/works/project-change-audit/pg-c1", Shows("页面变更审批中", "class=\"change-projects-diff\"")),
                ("/works/workflow-approve-change/pg-c0", Shows("页面变更未提交")),
                ("/works/workflow-approve-change/pg-c1", Shows("页面变更审批中")),
                ("/works/workflow-receipt-audit/pg-r0", Shows("页面项目")),
                ("/works/workflow-receipt-audit/pg-r1", Shows("页面项目")),
                ("/works/workflow-approve-receipt/pg-r0", Shows("页面项目")),
                ("/works/workflow-approve-receipt/pg-r1", Shows("页面项目")),
                ("/works/workflow-schedule-audit/pg-s0", Shows("页面项目")),
                ("/works/workflow-schedule-audit/pg-s1", Shows("页面项目")),
                ("/works/workflow-approve-schedule/pg-s0", Shows("页面项目")),
                ("/works/workflow-approve-schedule/pg-s1", Shows("页面项目")));
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    [Fact]
    public async Task The_project_pages_open_with_the_project_and_its_tree()
    {
        var client = await SignedIn();
        try
        {
            await AssertPages(client,
                ("/projects/pg-p1", ["页面项目", "pz_table project-info", "class=\"project-full-tree\"", "data-puid=\"pg-p1\""]),
                ("/projects/pg-p1/pg-r0", ["页面项目"]),
                ("/works/project-detail/pg-p1", ["页面项目"]),
                ("/works/new-schedule/pg-p1", ["页面项目", "项目过程调度", "class=\"project-full-tree\""]));
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }
}
