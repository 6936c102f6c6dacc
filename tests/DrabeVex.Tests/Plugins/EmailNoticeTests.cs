using System.Net;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using Dapper;
using DrabeVex.Application.Commands;
using NodaTime;
using SmtpMail;

namespace DrabeVex.Tests.Plugins;

/// <summary>
/// The e-mail notices, sent through the mail server that an admin sets in the program (its e-mail
/// options), here the SMTP stand-in.
/// </summary>
[Collection("program")]
public sealed class EmailNoticeTests(ProgramFixture program) : PluginTestBase(program)
{
    private SmtpMailServer Smtp => Program.StandIns.Smtp;

    private async Task MailServerIsTheStandIn()
    {
        var set = await Program.SetupClient().PostAsJsonAsync("/api/configs/email-options",
            new { options = new { server = "127.0.0.1", port = Smtp.SmtpPort, account = Smtp.Account, password = Smtp.Password } });
        Assert.True(set.IsSuccessStatusCode, set.StatusCode.ToString());
    }

    /// <summary>
    /// Eventually is given the condition that at least one received mail lists the address among
    /// its recipients.
    /// </summary>
    private Task<ReceivedMail[]> MailsTo(string address) =>
        Eventually(() => Task.FromResult(Smtp.Messages.Where(m => m.To.Contains(address)).ToArray()), m => m.Length > 0);

    /// <summary>The one link in a mail.</summary>
    private static string Link(ReceivedMail mail) => Assert.Single(Regex.Matches(mail.Body, "href=\"([^\"]*)\"")).Groups[1].Value;

    /// <summary>The link in a mail, opened by its recipient once setup is done (before it, pages lead to setup).</summary>
    private async Task<HttpStatusCode> OpenLink(ReceivedMail mail, string userId)
    {
        var link = Link(mail);
        Assert.StartsWith("http://localhost/", link);
        (await Program.SetupClient().PutAsync("/api/setup/step-done", null)).EnsureSuccessStatusCode();
        // The PUT above marks setup done so the page is served instead of leading to setup, and
        // the finally clears the static flag again for the other tests.
        try
        {
            return (await Program.Client().SendAsync(As(userId, HttpMethod.Get, new Uri(link).PathAndQuery))).StatusCode;
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    [Fact]
    public async Task A_user_message_is_mailed_to_its_recipient_with_a_link_that_opens()
    {
        await MailServerIsTheStandIn();
        await NewUser("li.mail", "李邮件", email: "li.mail@drabevex.example.test");

        var sent = await Program.SetupClient().PostAsJsonAsync("/api/messages",
            new { title = "项目有更新", content = "请查看项目中心", url = "/projects", type = MessageType.Workflow, user_ids = new[] { "li.mail" } });

        Assert.True(sent.IsSuccessStatusCode, sent.StatusCode.ToString());
        var mail = Assert.Single(await MailsTo("li.mail@drabevex.example.test"));
        // The sender is the configured account, and the subject is the message title.
        Assert.Equal((Smtp.Account, "项目有更新"), (mail.From, mail.Subject));
        Assert.Contains("请查看项目中心", mail.Body);
        Assert.Equal(HttpStatusCode.OK, await OpenLink(mail, "li.mail"));
    }

    [Fact]
    public async Task The_red_light_notice_links_to_the_project_and_is_sent_once_for_it()
    {
        await MailServerIsTheStandIn();
        await NewUser("zhou.red", "周红灯", email: "zhou.red@drabevex.example.test");
        await using (var db = Program.Db())
        {
            // The project's end date is 20 days back, earlier than the command's target of 14 days
            // back, and its receipt workflow id is what the log row must record.
            await db.ExecuteAsync(
                "insert into project (id, puid, ancestor_id, id_level, title, person_liable_id, end_on, status, show_status, receipt_workflow_id) " +
                "values (9131, 'red-9131', 9131, 1, '红灯项目', 'zhou.red', current_date - 20, 40, 40, 'receipt-9131')");
        }
        var run = new SendRedLightNotifyCommand { TargetEndOn = LocalDate.FromDateTime(DateTime.Now).PlusDays(-14) };

        await Send(run);
        var mail = Assert.Single(await MailsTo("zhou.red@drabevex.example.test"));
        // The command runs a second time; the single log row checked below shows that the second
        // run logged nothing more for this project.
        await Send(run);

        // The link goes to the project's page and carries from=email.
        Assert.Equal("http://localhost/projects/red-9131?from=email", Link(mail));
        var logged = Assert.Single(await Query<(int, string)>("select type, audit_id from oa_log_info where user_id = 'zhou.red'"));
        Assert.Equal(((int)OALogType.SendRedLight15DaysEmail, "receipt-9131"), logged);
    }

    [Fact]
    public async Task The_welcome_mail_of_an_account_an_admin_creates_goes_to_its_user()
    {
        await MailServerIsTheStandIn();
        await NewUser("wu_new", "吴新", email: "wu_new@drabevex.example.test");

        // An admin setting the password on the new account is what triggers the welcome mail here.
        var created = await Program.SetupClient().PutAsJsonAsync("/api/users/account/admin-update-password",
            new { user_id = "wu_new", password = "Passw0rd!", confirm_password = "Passw0rd!" });

        Assert.True(created.IsSuccessStatusCode, await created.Content.ReadAsStringAsync());
        var mail = Assert.Single(await MailsTo("wu_new@drabevex.example.test"));
        Assert.Equal("欢迎使用 DrabeVex", mail.Subject);
        Assert.Contains("<b>wu_new</b>", mail.Body);
    }
}
