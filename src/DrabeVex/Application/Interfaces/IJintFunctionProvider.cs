/*
 * Provides four asynchronous lookups that each return a string: a workflow by id, a project by
 * Puid or by numeric id, and tasks matched by an untyped query object.
 */
using System.Threading.Tasks;

namespace DrabeVex.Application.Interfaces
{
    public interface IJintFunctionProvider
    {
        Task<string> GetWorkflowByIdAsync(string id);

        Task<string> GetProjectByPuidAsync(string puid);

        Task<string> GetProjectByIdAsync(long id);

        Task<string> GetTasksByTypeAsync(object query);
    }
}
