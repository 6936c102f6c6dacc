/*
 * Builds the program's service container for one test class. It drops that class's database, runs
 * DbSetup's upgrade on it, registers a web host environment that reads no files, and runs
 * Startup.ConfigureServices on the same configuration. Tests then send commands through Sender,
 * open their own Npgsql connections with Db, and seed users with Users. They also catch validation
 * failures with Refused and poll with Until for work the actors finish after a command returns.
 * xUnit disposes the container after the class's tests.
 */
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Npgsql;
using ValidationException = DrabeVex.Application.Exceptions.ValidationException;

namespace DrabeVex.Tests.Application;

/// <summary>
/// The program's services as Startup wires them (jobs off, no web host), on a fresh database of
/// the test class's own.
/// </summary>
public sealed class AppFixture<TTests> : IAsyncLifetime
{
    /// <summary>
    /// The class name keeps each test class on its own database: ActorTests gives
    /// drabevex_test_app_actortests.
    /// </summary>
    public string Database { get; } = "drabevex_test_app_" + typeof(TTests).Name.ToLowerInvariant();

    public ServiceProvider Services { get; }

    public AppFixture()
    {
        TestSetup.DropDatabase(Database);
        var config = TestSetup.Configuration(Database, ("DisabledJobs", "tests"), ("WebHost", "http://localhost"));
        Startup.Init(config);
        // Assert.True makes a failed upgrade stop the fixture before any service is built.
        Assert.True(DbSetup.UseConfiguration(config).Upgrade());
        var services = new ServiceCollection().AddLogging().AddSingleton(config);
        services.AddSingleton<IWebHostEnvironment>(new Environment());
        // IHostEnvironment resolves to the same instance as IWebHostEnvironment, so both views of
        // the environment agree.
        services.AddSingleton<IHostEnvironment>(sp => sp.GetRequiredService<IWebHostEnvironment>());
        Startup.ConfigureServices(services, config);
        Services = services.BuildServiceProvider();
    }

    public ISender Sender => Services.GetRequiredService<ISender>();

    public NpgsqlConnection Db() => new(TestSetup.ConnectionString(Database));

    /// <summary>The organisation "root" and users with these accounts in it, as the user sync makes them.</summary>
    public async Task Users(params string[] userIds)
    {
        await using (var conn = Db())
        {
            // root is added only when no row has org_number root, so later calls against the same
            // database skip it and only send the users.
            if (await conn.ExecuteScalarAsync<int>("select count(*) from organization_info where org_number = 'root'") == 0)
                await Sender.Send(new AddOrgCommand { OrgNumber = "root", OrgName = "Root" });
        }
        foreach (var id in userIds)
        {
            await Sender.Send(new UpsertUserCommand { UserId = id, Name = id.ToUpperInvariant(), OrgNumber = "root", OrgName = "Root", UserStatus = UserStatus.Normal });
        }
    }

    /// <summary>The failures of the command that validation refuses, by field.</summary>
    public async Task<IDictionary<string, string[]>> Refused(IBaseRequest request)
        => (await Assert.ThrowsAsync<ValidationException>(() => Sender.Send((object)request))).Failures;

    /// <summary>Waits for what the actors do after a command has returned.</summary>
    public async Task<T> Until<T>(string sql, object param, Func<T, bool> done)
    {
        var value = default(T);
        // Makes up to 100 reads 100 ms apart, about ten seconds in all. If done first holds on the
        // third read, the value comes back after about 200 ms. If done never holds, the last value
        // read is returned, so the caller still has to check it.
        for (var i = 0; i < 100; i++)
        {
            // Each try opens its own connection and disposes it at the end of that pass.
            await using var conn = Db();
            value = await conn.QueryFirstOrDefaultAsync<T>(sql, param);
            if (done(value)) return value;
            await Task.Delay(100);
        }
        return value;
    }

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync() => await Services.DisposeAsync();

    /// <summary>
    /// Null file providers give the services no content-root or web-root files, while both paths
    /// point at the test's base directory.
    /// </summary>
    private sealed class Environment : IWebHostEnvironment
    {
        public string ApplicationName { get; set; } = "DrabeVex";
        public IFileProvider ContentRootFileProvider { get; set; } = new NullFileProvider();
        public string ContentRootPath { get; set; } = AppContext.BaseDirectory;
        public string EnvironmentName { get; set; } = "Development";
        public IFileProvider WebRootFileProvider { get; set; } = new NullFileProvider();
        public string WebRootPath { get; set; } = AppContext.BaseDirectory;
    }
}
