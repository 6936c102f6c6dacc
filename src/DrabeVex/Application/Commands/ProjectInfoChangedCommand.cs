/*
 * Requests that name projects for an index refresh: one by a single id, two by arrays of ids or
 * puids.
 */
namespace DrabeVex.Application.Commands;

public class ProjectInfoChangedCommand : IRequest
{
    public ProjectInfoChangedCommand(string id)
    {
        ProjectId = id;
    }

    public string ProjectId { get; set; }
}

public class RefreshProjectIndexCommand : IRequest
{
    /// <summary>
    /// With params, callers may pass ids one by one or as an array; passing none gives an empty
    /// array.
    /// </summary>
    public RefreshProjectIndexCommand(params string[] id)
    {
        ProjectId = id;
    }
    public string[] ProjectId { get; set; }
}

/// <summary>
/// Takes project puids; the handler publishes those that match a project.
/// </summary>
public class RefreshProjectIndexByPuidCommand : IRequest
{
    public RefreshProjectIndexByPuidCommand(params string[] id)
    {
        ProjectPuid = id;
    }

    public string[] ProjectPuid { get; set; }
}
