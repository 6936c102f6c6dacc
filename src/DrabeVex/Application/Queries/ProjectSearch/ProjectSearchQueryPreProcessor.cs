/*
 * One class is registered as preprocessor for both ProjectSearchQuery and ProjectSearchCountQuery.
 * Each overload normalizes Q the same way, so a search and its count match on the same text. A
 * null Q is left as it is.
 */
using MediatR.Pipeline;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries.ProjectSearch;

public class ProjectSearchQueryPreProcessor
    : IRequestPreProcessor<ProjectSearchQuery>,
        IRequestPreProcessor<ProjectSearchCountQuery>
{
    /// <summary>
    /// For example, " road   works " becomes "road works" here and in the count overload below.
    /// </summary>
    public Task Process(ProjectSearchQuery request, CancellationToken cancellationToken)
    {
        if(request.Q != null) request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
        return Task.CompletedTask;
    }

    public Task Process(ProjectSearchCountQuery request, CancellationToken cancellationToken)
    {
        if(request.Q != null) request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
        return Task.CompletedTask;
    }
}
