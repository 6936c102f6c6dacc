/*
 * Tests configuration storage and the program's job schedule. Email and to-do time options go
 * through upsert commands and are read back by queries, and invalid options come back from
 * `app.Refused` as field-keyed messages. `NextRuns` builds a fresh `TimerRegistry` over an empty
 * configuration and starts every schedule at one fixed time, so each job's expected run can be
 * checked. The last test deletes page content, saves it again and checks what comes back.
 */
using System.Dynamic;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using FluentScheduler;
using Microsoft.Extensions.Configuration;

namespace DrabeVex.Tests.Application;

public class ConfigJobTests(AppFixture<ConfigJobTests> app) : IClassFixture<AppFixture<ConfigJobTests>>
{
    [Fact]
    public async Task Stored_email_options_are_read_back()
    {
        // The read-back assertion compares server, port, SSL and account only, so the password is
        // stored but never checked here.
        var options = new EmailOptions { Server = "smtp.example.com", Port = 465, EnableSSL = true, Account = "notice@example.com", Password = "secret" };

        await app.Sender.Send(new UpsertEmailOptionsConfigCommand { Options = options, CurrentUserId = "drabevex" });

        var read = await app.Sender.Send(new GetEmailOptionsConfigQuery());
        Assert.Equal(("smtp.example.com", 465, true, "notice@example.com"), (read.Server, read.Port, read.EnableSSL, read.Account));
    }

    [Fact]
    public async Task Email_options_with_a_url_for_server_and_a_bad_account_are_refused()
    {
        // A server given with a scheme and an account with no @ each fail their own rule. Both
        // messages are expected, so validation reports every failure rather than stopping at the
        // first.
        var failures = await app.Refused(new UpsertEmailOptionsConfigCommand { Options = new EmailOptions { Server = "http://smtp.example.com", Account = "nobody" }, CurrentUserId = "drabevex" });

        // `Refused` gives messages grouped by field; flattening them lets the assertions ignore
        // which key each one sits under.
        var messages = failures.Values.SelectMany(v => v).ToList();
        Assert.Contains("邮箱服务地址格式不正确，请使用域名，不包含协议", messages);
        Assert.Contains("邮箱账户格式不正确，请填写正确的邮箱地址", messages);
    }

    [Fact]
    public async Task Todo_time_options_are_stored_and_the_reminder_job_runs_at_the_new_time()
    {
        // An hour value of 24 is out of range and is refused under the `options` key before any
        // valid options are stored.
        Assert.Contains("options", (await app.Refused(new UpsertTodoTimeOptionsCommand { Options = new TodoTimeOptions { Hours = 24 }, CurrentUserId = "drabevex" })).Keys);

        // Storing the options reschedules the reminder job in FluentScheduler's static
        // `JobManager`. The `finally` block removes it so it cannot fire during later tests.
        try
        {
            await app.Sender.Send(new UpsertTodoTimeOptionsCommand { Options = new TodoTimeOptions { Days = 5, Hours = 7, Minutes = 30 }, CurrentUserId = "drabevex" });

            var read = await app.Sender.Send(new GetTodoTimeOptionsConfigQuery());
            Assert.Equal((5, 7, 30), (read.Days, read.Hours, read.Minutes));
            // The checker's static day count follows the stored options too, not only the database
            // row.
            Assert.Equal(5, TodoTimeChecker.Days);
            var now = new DateTime(2024, 5, 1, 10, 0, 0);
            // The registry is built fresh here, so the expected time shows it picks up the stored
            // hours and minutes. Started at 10:00, today's 07:30 has already passed, so the first
            // run is the next day at 07:30.
            Assert.Equal(new DateTime(2024, 5, 2, 7, 30, 0), NextRuns(now)["Refresh3DaysTodosJob"]);
        }
        finally
        {
            JobManager.RemoveJob("Refresh3DaysTodosJob");
        }
    }

    [Fact]
    public void The_jobs_run_at_night_hourly_and_in_the_morning()
    {
        var now = new DateTime(2024, 5, 1, 10, 0, 0);

        var next = NextRuns(now);

        // The light job's first run is the start time itself, so it runs at once.
        Assert.Equal(now, next["RefreshProjectLightJob"]);
        // From a 10:00 start, the night jobs (02:00 and 03:00) and the morning jobs (09:00 and
        // 08:00) fall on the next day. The hourly user and org jobs run at 11:00 the same day.
        Assert.Equal(new DateTime(2024, 5, 2, 2, 0, 0), next["RefreshProjectReportJob"]);
        Assert.Equal(new DateTime(2024, 5, 2, 3, 0, 0), next["RefreshClosedProjectReportJob"]);
        Assert.Equal(new DateTime(2024, 5, 1, 11, 0, 0), next["RefreshUsersJob"]);
        Assert.Equal(new DateTime(2024, 5, 1, 11, 0, 0), next["RefreshOrgsJob"]);
        Assert.Equal(new DateTime(2024, 5, 2, 9, 0, 0), next["Check15DaysRedLightJob"]);
        Assert.Equal(new DateTime(2024, 5, 2, 8, 0, 0), next["StatisticJob"]);
    }

    [Fact]
    public void After_its_first_run_the_light_job_runs_every_night_at_one()
    {
        // `Start` gives the first run and `Advance` gives the run that follows a given moment.
        var light = new TimerRegistry(new ConfigurationBuilder().Build()).Schedules.Single(s => s.Name == "RefreshProjectLightJob");
        var now = new DateTime(2024, 5, 1, 10, 0, 0);
        light.Start(now);

        // The first run is immediate at 10:00; five minutes later the next run is 01:00 the
        // following night. From 01:10 on that night, the next run moves on a further day.
        Assert.Equal(new DateTime(2024, 5, 2, 1, 0, 0), light.Advance(now.AddMinutes(5)));
        Assert.Equal(new DateTime(2024, 5, 3, 1, 0, 0), light.Advance(new DateTime(2024, 5, 2, 1, 10, 0)));
    }

    [Fact]
    public async Task A_page_content_deleted_and_saved_again_is_shown_again_with_its_type()
    {
        // Builds `Data` as an `ExpandoObject` with one `html` member, which is read back later as
        // a dictionary entry.
        var data = (string html) => { dynamic d = new ExpandoObject(); d.html = html; return (ExpandoObject)d; };
        await app.Sender.Send(new UpdatePageContentCommand { Key = "help", Type = "help-page", Description = "Help", Data = data("<p>old</p>") });
        await app.Sender.Send(new DeletePageContentCommand { Key = "help" });
        Assert.Empty(await app.Sender.Send(new GetPageInfosQuery { Key = "help" }));

        // The second save gives no type or description. The type query below finding it with
        // "Help" shows the deleted row's type and description are kept.
        await app.Sender.Send(new UpdatePageContentCommand { Key = "help", Data = data("<p>new</p>") });

        var page = Assert.Single(await app.Sender.Send(new GetPageInfosQuery { Type = "help-page" }));
        Assert.Equal(("help", "Help", "<p>new</p>"), (page.Key, page.Description, (string)((IDictionary<string, object>)page.Data)["html"]));
    }

    /// <summary>The first run of each job the program schedules, started at <paramref name="now"/>.</summary>
    private static Dictionary<string, DateTime?> NextRuns(DateTime now)
        => new TimerRegistry(new ConfigurationBuilder().Build()).Schedules.ToDictionary(s => s.Name, s => s.Start(now));
}
