/*
 * Defines an asynchronous initialization step that is handed an IServiceProvider.
 */
using System;
using System.Threading.Tasks;

namespace DrabeVex.Application.Interfaces
{
    public interface IRequestInit
    {
        Task InitAsync(IServiceProvider provider);
    }
}
