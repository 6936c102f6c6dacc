using System.Net;
using System.Net.Http.Json;
using Dapper;

namespace DrabeVex.Tests.Web;

[Collection("program")]
public class ProjectApiTests(ProgramFixture program)
{
    /// <summary>
    /// A project sent to the x-api (which answers once setup is done) is made with its receipt; one
    /// whose receipt is refused (no person liable) answers at once, and a duplicate is refused.
    /// </summary>
    [Fact]
    public async Task An_x_api_project_is_made_with_its_receipt_and_a_mistake_answers_at_once()
    {
        var client = program.TrustedClient("xp-sue");
        await using var db = program.Db();
        // Other tests' hand-made projects hold ids off the id tree; the new ones follow this last top-level one.
        await db.ExecuteAsync("""
            insert into user_info (user_id, name, user_status, org_number, org_name, roles) values ('xp-sue', 'SUE', 1, 'hq', '总部', '{staff}');
            insert into project (id, puid, ancestor_id, id_level, title, type_code, level_code, status, show_status)
            values (4000::bigint << 51, 'xapi-0', 4000::bigint << 51, 1, '先前项目', 'xt', 'xl', 20, 20);
            """);
        // A receipt that got no answer would hold the request for the actor's 20 minutes.
        var post = (string puid, string? liable) => client.PostAsJsonAsync("/x-api/projects", new
        {
            puid, title = "同步项目", target = "目标", person_liable_id = liable, type_code = "xt", level_code = "xl", category_code = "xc",
            group_codes = new[] { "xg" }, end_on = "2099-01-31", final_end_on = "2099-01-31"
        }).WaitAsync(TimeSpan.FromSeconds(30));

        SystemSetup.IsSytemSetupCompleted = true;
        try
        {
            var made = await post("xapi-1", "xp-sue");
            var unreceipted = await post("xapi-2", null);
            var duplicate = await post("xapi-3", "xp-sue");

            Assert.Equal("同步成功", await made.Content.ReadAsStringAsync());
            Assert.Equal(("xp-sue", 20), await db.QueryFirstAsync<(string, int)>("select a.responsible_person, a.audit_type from project p join audit_info a on a.id = p.receipt_workflow_id where p.puid = 'xapi-1'"));
            Assert.Equal(HttpStatusCode.OK, unreceipted.StatusCode);
            Assert.Equal(HttpStatusCode.PreconditionFailed, duplicate.StatusCode);
            Assert.Contains("已存在", await duplicate.Content.ReadAsStringAsync());
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }
}
