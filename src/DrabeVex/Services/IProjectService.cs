/*
 * Declares async ProjectShowStatus computation, overloaded by long id or string puid.
 */
using DrabeVex.Data;

namespace DrabeVex.Services;

public interface IProjectService
{
    Task<ProjectShowStatus> ComputeProjectShowStausAsync(long id);
    Task<ProjectShowStatus> ComputeProjectShowStausAsync(string puid);
}
