/*
 * Requests that ask whether one project is scheduling, or which of several puids are;
 * GetProjectCenterModelsHandler withholds the schedule action for those puids.
 */
using MediatR;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries;
public class GetProjectIsIsSchedulingQuery : IRequest<bool>
{
    public GetProjectIsIsSchedulingQuery(string puid)
    {
        Puid = puid;
    }

    public string Puid { get; set; }
}

public class GetSchedulingProjectsQuery : IRequest<IEnumerable<string>>
{
    public string[] Puids { get; set; }

    public GetSchedulingProjectsQuery(params string[] puids)
    {
        Puids = puids;
    }
}
