/*
 * Implements IRepository by handing each call to a Dapper.Smoothie extension method. Each call
 * runs on a connection built from the "Default" connection string through IDbContext.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Dapper.Smoothie;
using DrabeVex.Database;

namespace DrabeVex.Repositories.Implementations
{
    public class RepositoryBase : IRepository
    {
        private readonly IDbContext _db;

        public RepositoryBase(IDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Every call gets a new connection object from IDbContext, so no connection is shared
        /// between operations.
        /// </summary>
        protected IDbConnection Conn() => _db.GetConnection("Default");

        public Task InsertAsync<T>(T data)
        {
            // The returned Task is passed straight back, not awaited here, so any errors surface
            // where the caller awaits it.
            return Conn().InsertAsync(data);
        }

        public Task InsertAsync<T>(IEnumerable<T> list)
        {
            return Conn().InsertAsync(list);
        }

        public Task UpdateAsync<T>(T data)
        {
            return Conn().UpdateAsync(data);
        }

        public Task UpdateAsync<T>(IEnumerable<T> list)
        {
            return Conn().UpdateAsync(list);
        }
    }
}
