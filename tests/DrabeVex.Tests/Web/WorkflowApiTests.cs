/*
 * Checks two workflow behaviours through the HTTP API, using rows inserted straight into the
 * database. First, an actor's refusal reaches the caller as a 412 carrying the actor's message.
 * Second, the template list pages by search text.
 */
using System.Net;
using System.Net.Http.Json;
using Dapper;

namespace DrabeVex.Tests.Web;

[Collection("program")]
public class WorkflowApiTests(ProgramFixture program)
{
    /// <summary>
    /// The workflow actors' refusals come back to the caller as the program's own precondition
    /// answer: an approval while the approver's chat is open, and a batch of no new ids.
    /// </summary>
    [Fact]
    public async Task A_refusal_of_a_workflow_actor_reaches_the_caller()
    {
        var tom = program.TrustedClient("wf-tom");
        await using (var db = program.Db())
        {
            // The audit's flow has current 1, the check step whose only person is wf-tom, so tom
            // is its approver. Tom then opens a chat on it, which makes the approval below
            // refused.
            await db.ExecuteAsync("""
                insert into user_info (user_id, name, user_status, org_number, org_name, roles) values ('wf-sue', 'SUE', 1, 'hq', '总部', '{staff}'), ('wf-tom', 'TOM', 1, 'hq', '总部', '{staff}');
                insert into audit_info (id, code, title, audit_type, responsible_person, status, created_by, data, flow)
                values ('wf-api', 'wf-api', 'Asked', 10, 'wf-sue', 10, 'wf-sue', '{"projects":[]}'::jsonb,
                        '{"current":1,"steps":[{"name":"start","type":1,"rank":0,"persons":[]},{"name":"check","type":0,"rank":1,"persons":[{"user_id":"wf-tom","name":"TOM","status":0}]},{"name":"end","type":2,"rank":2,"persons":[]}]}'::jsonb)
                """);
        }

        (await tom.PostAsJsonAsync("/api/audits/chats/start", new { audit_id = "wf-api", message = "why?", at_user_ids = new[] { "wf-sue" } })).EnsureSuccessStatusCode();
        var approve = await tom.PutAsJsonAsync("/api/audits/wf-api/approve", new { id = "wf-api" });
        // A count of zero is refused by the id actor rather than answered with an empty list.
        var noIds = await tom.GetAsync("/api/audits/newids?count=0");

        Assert.Equal(HttpStatusCode.PreconditionFailed, approve.StatusCode);
        Assert.Contains("沟通状态下不能执行审批操作", await approve.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.PreconditionFailed, noIds.StatusCode);
        Assert.Contains("数量不正确", await noIds.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task The_workflow_templates_are_listed_a_page_at_a_time_by_the_text_asked_for()
    {
        // The using block closes the connection before the requests, which are then served by the
        // program's own connections.
        await using (var db = program.Db())
        {
            // Three names contain the query text and the fourth does not, so the query matches
            // three templates.
            await db.ExecuteAsync("insert into workflow_template (code, name, type) values ('pg-t1', '分页模板甲', 10), ('pg-t2', '分页模板乙', 10), ('pg-t3', '分页模板丙', 10), ('pg-t4', '另一个', 10)");
        }
        var client = program.TrustedClient("wf-tom");
        var list = (string query) => client.GetFromJsonAsync<System.Text.Json.JsonElement[]>("/api/audits/template/flows?type=10&" + query);

        // With limit 2, page 1 holds two templates and page 2 the one left.
        var first = await list("q=分页模板&page=1&limit=2");
        var second = await list("q=分页模板&page=2&limit=2");

        Assert.Equal(2, first.Length);
        // The codes are sorted before comparing, so only membership across the pages is checked,
        // not the order the API returns.
        Assert.Equal(["pg-t1", "pg-t2", "pg-t3"], first.Concat(second).Select(t => t.GetProperty("code").GetString()).Order());
        Assert.Equal(3, await client.GetFromJsonAsync<int>("/api/audits/template/flows-count?type=10&q=分页模板"));
    }
}
