/*
 * Provides a single generic entry point that turns a typed request into a typed response, with
 * optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.RPC
{
    public interface IRpcRunner
    {
        Task<TResponse> ProcessAsync<TRequest, TResponse>(TRequest request, CancellationToken cancellationToken = default(CancellationToken));
    }
}
