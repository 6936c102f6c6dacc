/*
 * Generic asynchronous insert and update operations, each for a single entity or a sequence of
 * entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DrabeVex.Repositories
{
    public interface IRepository
    {
        Task InsertAsync<T>(T data);

        Task InsertAsync<T>(IEnumerable<T> list);

        Task UpdateAsync<T>(T data);

        Task UpdateAsync<T>(IEnumerable<T> list);
    }
}
