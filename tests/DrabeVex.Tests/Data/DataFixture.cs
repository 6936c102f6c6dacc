using System.Data;
using Dapper;
using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Services;
using Microsoft.Extensions.DependencyInjection;
using NorvoRix.Actors;

namespace DrabeVex.Tests.Data;

/// <summary>
/// A fresh database for one test class (named after the class that nests the fixture), with the
/// program's scripts applied and its data services registered as Startup and AddAppServices do.
/// </summary>
public abstract class DataFixture
{
    public IServiceProvider Services { get; }

    protected DataFixture()
    {
        var database = "drabevex_test_data_" + GetType().DeclaringType!.Name.ToLowerInvariant();
        TestSetup.DropDatabase(database);
        var config = TestSetup.Configuration(database);
        Assert.True(DbSetup.UseConfiguration(config).Upgrade());
        config.SetupDatabase();

        var services = new ServiceCollection().AddSingleton(config).AddLogging().AddHttpContextAccessor();
        services.AddCache(config);
        services.AddDatabase();
        services.RegisterMediator();
        services.AddActors();
        services.AddScoped<ICurrentUserService, CurrentUserService>();
        services.AddAppServices(config);
        Services = services.BuildServiceProvider();
    }

    /// <summary>The service as a request of the program gets it: scoped ones are new each time.</summary>
    public T Get<T>() => Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    public IDbConnection Conn() => Get<IDbContext>().GetConnection();

    public Task Sql(string sql, object param = null) => Conn().ExecuteAsync(sql, param);
}
