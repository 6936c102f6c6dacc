/*
 * Exposes a relative weight, which sets each disk's balancer share.
 */
namespace DrabeVex.Files;

public interface IWeight
{
    int Weight { get; }
}
