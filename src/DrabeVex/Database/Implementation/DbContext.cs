/*
 * Implements IDbContext over application configuration. Each GetConnection call builds a new,
 * unopened NpgsqlConnection from the named connection string, and the caller owns it.
 */
using System.Data;
using Microsoft.Extensions.Configuration;
using Npgsql;

namespace DrabeVex.Database.Implementation
{
    public class DbContext : IDbContext
    {
        private readonly IConfiguration _config;

        public DbContext(IConfiguration config)
        {
            _config = config;
        }

        public IDbConnection GetConnection(string connectionName = "Default")
        {
            string connectionString = _config.GetConnectionString(connectionName);

            return new NpgsqlConnection(connectionString);
        }

        public string GetSafeString(string s)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil. A null argument throws
            // NullReferenceException.
            return s.Replace("'", "''");
        }
    }
}
