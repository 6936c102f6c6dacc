/*
 * Requests for a project's child center models by Id, and for its sub-projects, where AllSubs
 * defaults to false.
 */
using MediatR;
using DrabeVex.Domain;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries;
public class GetProjectModelChildrenQuery : IRequest<IEnumerable<IProjectCenterModel>>
{
    public long Id { get; set; }
}

public class GetSubProjectsQuery(long id, bool allSubs = false) : IRequest<IEnumerable<IProject>>
{
    public long Id { get; set; } = id;

    public bool AllSubs { get; set; } = allSubs;
}
