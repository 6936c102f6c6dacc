using System.Net;
using Dapper;
using MediatR;
using DrabeVex.Application.Commands;
using DrabeVex.Domain;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Plugins;

/// <summary>
/// What the plug-in tests share: users in the program's tables, requests signed in by AuthLess's
/// trusted headers, the browser's round trip through a stand-in's sign-in, and waiting for the work
/// that the program hands to its actors.
/// </summary>
public abstract class PluginTestBase(ProgramFixture program)
{
    protected readonly ProgramFixture Program = program;

    private static readonly HttpClient Browser = new(new HttpClientHandler { AllowAutoRedirect = false });

    /// <summary>An account in user_info (roles e.g. "staff" or "admin").</summary>
    protected async Task NewUser(string userId, string name, string email = null, string mobile = null, string role = "staff")
    {
        _ = Program.Services;
        await using var db = Program.Db();
        await db.ExecuteAsync(
            "insert into user_info (user_id, name, email, mobile, user_status, roles) values (@userId, @name, @email, @mobile, 1, array[@role]::varchar[])",
            new { userId, name, email, mobile, role });
    }

    protected HttpRequestMessage As(string userId, HttpMethod method, string path)
    {
        var request = new HttpRequestMessage(method, path);
        request.Headers.Add("X-Less", LeanApp.FingerPrint);
        request.Headers.Add("X-UserId", userId);
        return request;
    }

    /// <summary>
    /// Follows the program's redirect to the stand-in's sign-in, and the stand-in's back to the
    /// program's callback; returns the callback's request (path and query), for the caller to send.
    /// </summary>
    protected static async Task<string> SignInAtStandIn(HttpResponseMessage toSignIn)
    {
        Assert.Equal(HttpStatusCode.Redirect, toSignIn.StatusCode);
        var back = await Browser.GetAsync(toSignIn.Headers.Location);
        Assert.Equal(HttpStatusCode.Redirect, back.StatusCode);
        Assert.StartsWith("http://localhost/api/", back.Headers.Location!.ToString());
        return back.Headers.Location.PathAndQuery;
    }

    protected async Task<T> Send<T>(IRequest<T> request)
    {
        using var scope = Program.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<ISender>().Send(request);
    }

    protected async Task Send(IRequest request)
    {
        using var scope = Program.Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<ISender>().Send(request);
    }

    protected async Task<IEnumerable<T>> Query<T>(string sql, object param = null)
    {
        await using var db = Program.Db();
        return await db.QueryAsync<T>(sql, param);
    }

    /// <summary>Waits (up to 30 s) until probe gives a value that done accepts, and returns it.</summary>
    protected static async Task<T> Eventually<T>(Func<Task<T>> probe, Func<T, bool> done)
    {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            var value = await probe();
            if (done(value) || DateTime.UtcNow > until) return value;
            await Task.Delay(100);
        }
    }

    protected Task<ThridPartyUser> Binding(string id) =>
        Query<ThridPartyUser>("select * from thrid_party_user where id = @id", new { id }).ContinueWith(t => t.Result.SingleOrDefault());

    /// <summary>What the program logged of sending a todo's message to a platform, or of its cancel.</summary>
    protected async Task<OaLogInfo> OaLog(string source, string todoId, OALogType type) =>
        (await Query<OaLogInfo>("select * from oa_log_info where todo_id = @todoId and type = @type and target_source = @source",
            new { source, todoId, type = (int)type })).SingleOrDefault();

    /// <summary>
    /// A todo that a workflow step left for the user, handed to the program's OA messages the way
    /// the step handlers do (CreateOATaskCommand).
    /// </summary>
    protected async Task<string> TodoWaitsFor(string userId, string title)
    {
        var id = Guid.NewGuid().ToString("N");
        await using (var db = Program.Db())
        {
            await db.ExecuteAsync(
                "insert into todo_info (id, name, type, user_id, url, title, status, audit_id, from_type, todo_type) " +
                "values (@id, @title, @type, @userId, @url, @title, @status, @auditId, 0, @todoType)",
                new
                {
                    id, title, userId, type = (int)AuditType.ProjectIssue, url = "/work/audits/" + id,
                    status = (int)TodoStatus.ToDo, auditId = "audit-" + id, todoType = (int)TodoType.Todo
                });
        }
        await Send(new CreateOATaskCommand(userId, id, "audit-" + id));
        return id;
    }
}
