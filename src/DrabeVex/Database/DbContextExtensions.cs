using System.Data;

namespace DrabeVex.Database;

public static class DbContextExtensions
{
    /// <summary>
    /// The named connection (unopened, the caller owns it) when a connection string is configured
    /// under that name (ConnectionStrings:&lt;name&gt;, as IDbContext.GetConnection reads it);
    /// otherwise false and a null connection. For optional databases such as "WeWork".
    /// </summary>
    public static bool TryGetConnection(this IDbContext db, string connectionName, out IDbConnection connection)
    {
        connection = db.GetConnection(connectionName);
        if (connection != null && !string.IsNullOrWhiteSpace(connection.ConnectionString))
            return true;

        connection?.Dispose();
        connection = null;
        return false;
    }
}
