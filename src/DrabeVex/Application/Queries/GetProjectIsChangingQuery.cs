/*
 * Requests that ask whether one project is changing or under review, or which of several puids
 * are. GetProjectCenterModelsHandler sends GetChangingProjectsQuery and treats each puid it
 * returns as a project in change.
 */
using MediatR;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries;
public class GetProjectIsChangingQuery : IRequest<bool>
{
    public string Puid { get; set; }

    public GetProjectIsChangingQuery(string puid)
    {
        Puid = puid;
    }
}

public class GetChangingProjectsQuery : IRequest<string[]>
{
    public string[] Puids { get; set; }

    public GetChangingProjectsQuery(params string[] puids)
    {
        Puids = puids;
    }
}

public class GetProjectIsReviewingQuery : IRequest<bool>
{
    public string Puid { get; set; }

    public GetProjectIsReviewingQuery(string puid)
    {
        Puid = puid;
    }
}


public class GetReviewingProjectsQuery : IRequest<string[]>
{
    public string[] Puids { get; set; }

    public GetReviewingProjectsQuery(params string[] puids)
    {
        Puids = puids;
    }
}
