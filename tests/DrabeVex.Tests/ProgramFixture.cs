using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Npgsql;

namespace DrabeVex.Tests;

/// <summary>
/// The program itself, started once for the test run on its own fresh database (the program keeps
/// its setup state in static members, so one instance runs at a time). Jobs are switched off.
/// </summary>
public sealed class ProgramFixture : WebApplicationFactory<Program>
{
    public const string Database = "drabevex_test_app";

    public ProgramFixture()
    {
        TestSetup.DropDatabase(Database);
        Environment.SetEnvironmentVariable("ConnectionStrings__Default", TestSetup.ConnectionString(Database));
        Environment.SetEnvironmentVariable("WebHost", "http://localhost");
        Environment.SetEnvironmentVariable("DisabledJobs", "tests");
    }

    /// <summary>
    /// Run as in production: the program takes its handlers from every DrabeVex* assembly, the
    /// tests' own included, so the development-time check of every registration stays off.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseEnvironment("Production");

    public NpgsqlConnection Db() => new(TestSetup.ConnectionString(Database));

    /// <summary>
    /// A client that follows no redirects and keeps its cookies.
    /// </summary>
    public HttpClient Client() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, HandleCookies = true });

    /// <summary>The system setup account, signed in by AuthLess's trusted headers (it has the admin role).</summary>
    public HttpClient SetupClient() => TrustedClient("drabevex");

    /// <summary>A user signed in by AuthLess's trusted headers.</summary>
    public HttpClient TrustedClient(string userId)
    {
        var client = Client();
        client.DefaultRequestHeaders.Add("X-Less", LeanApp.FingerPrint);
        client.DefaultRequestHeaders.Add("X-UserId", userId);
        return client;
    }

    /// <summary>
    /// The stand-ins for the WeWork and FeiShu servers, started before the program (this runs
    /// before the constructor), which is set to use them.
    /// </summary>
    public Plugins.PluginStandIns StandIns { get; } = Plugins.PluginStandIns.Start();

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        await StandIns.DisposeAsync();
    }
}

[CollectionDefinition("program")]
public class ProgramCollection : ICollectionFixture<ProgramFixture>
{
}
