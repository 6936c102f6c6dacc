/*
 * Contract for creating database connections by configured name and for escaping text for SQL
 * literals.
 */
using System.Data;

namespace DrabeVex.Database
{
    public interface IDbContext
    {
        IDbConnection GetConnection(string connectionName = "Default");

        string GetSafeString(string s);
    }
}
