using System.Reflection;
using System.Runtime.CompilerServices;
using Dapper;
using Microsoft.Extensions.Configuration;
using Npgsql;

// The program keeps its setup state in static members, and PostgreSQL refuses to create two
// databases at once from the same template: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrabeVex.Tests;

/// <summary>
/// The tests run the program's assembly as the program does: it is the entry assembly (the
/// database scripts and the actors are looked up there).
/// </summary>
internal static class TestSetup
{
    [ModuleInitializer]
    internal static void Init() => Assembly.SetEntryAssembly(typeof(DrabeVex.Database.DbSetup).Assembly);

    /// <summary>
    /// Local PostgreSQL; DRABEVEX_TEST_PG overrides the server part of the connection string.
    /// </summary>
    public static string ConnectionString(string database)
        => $"{Environment.GetEnvironmentVariable("DRABEVEX_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres"};Database={database}";

    /// <summary>Drops the database if it is there, so that the program creates it afresh.</summary>
    public static void DropDatabase(string database)
    {
        using var conn = new NpgsqlConnection(ConnectionString("postgres"));
        conn.Execute($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)");
    }

    public static IConfiguration Configuration(string database, params (string Key, string Value)[] settings)
        => new ConfigurationBuilder().AddInMemoryCollection(
                new[] { new KeyValuePair<string, string>("ConnectionStrings:Default", ConnectionString(database)) }
                    .Concat(settings.Select(s => new KeyValuePair<string, string>(s.Key, s.Value))))
            .Build();
}
