/*
 * Carries the projects whose attribute names are to be synced; the constructor value replaces the
 * empty default.
 */
namespace DrabeVex.Application.Commands;

public class SyncProjectAttributeNamesCommand : IRequest
{
    public SyncProjectAttributeNamesCommand(IEnumerable<IProjectModel> projects)
    {
        Projects = projects;
    }

    public IEnumerable<IProjectModel> Projects { get; set; } = Enumerable.Empty<IProjectModel>();
}
