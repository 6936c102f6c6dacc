/*
 * Search requests over the shared SearchProjectsRequest filters: one returns center models matched
 * under a SearchMode, the other only the match count.
 */
using MediatR;
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;

namespace DrabeVex.Application.Queries;

[RequestPerformanceLogger(20000)]
public class ProjectSearchQuery : SearchProjectsRequest, IRequest<IEnumerable<ProjectCenterModel>>, ICurrentUserId
{
    public SearchMode SearchMode { get; set; }
}

[RequestPerformanceLogger(20000)]
public class ProjectSearchCountQuery : SearchProjectsRequest, IRequest<int>, ICurrentUserId
{
}
