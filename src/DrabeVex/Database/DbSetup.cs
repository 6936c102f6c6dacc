/*
 * Applies SQL migration scripts embedded in the entry assembly to a PostgreSQL database that is
 * named by a configured connection string. Upgrade first creates the database if it is missing. It
 * then builds and runs a DbUp upgrader, prints the error in red or "Success!" in green, and
 * returns whether the run succeeded.
 */
using System;
using static System.Console;
using System.Reflection;
using DbUp;
using DbUp.Engine;
using Microsoft.Extensions.Configuration;

namespace DrabeVex.Database
{
    public class DbSetup
    {
        private readonly IConfiguration _configuration;

        public DbSetup(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public static DbSetup UseConfiguration(IConfiguration configuration)
        {
            return new DbSetup(configuration);
        }

        public bool Upgrade(string connectionName = "Default")
        {
            var connectionString = _configuration.GetConnectionString(connectionName);

            // The database must exist before the upgrader connects to it to apply scripts.
            EnsureDatabase.For.PostgresqlDatabase(connectionString);

            // One transaction per script means a failing script rolls back only itself, and
            // scripts already applied stay applied. With variables disabled, text such as $name$
            // in scripts is left as written.
            var upgrader = DeployChanges.To
                .PostgresqlDatabase(connectionString)
                .WithScriptsEmbeddedInAssembly(Assembly.GetEntryAssembly())
                .WithTransactionPerScript()
                .WithVariablesDisabled()
                .LogToNowhere()
                .Build();

            DatabaseUpgradeResult result = upgrader.PerformUpgrade();

            if (!result.Successful)
            {
                // Because LogToNowhere silences DbUp's own output, this console line is the only
                // report of a failure.
                ForegroundColor = ConsoleColor.Red;

                WriteLine(result.Error);

                ResetColor();
                return false;
            }
            else
            {
                ForegroundColor = ConsoleColor.Green;
                WriteLine("Success!");
                ResetColor();
                return true;
            }
        }
    }
}
