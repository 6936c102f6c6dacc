/*
 * Two preprocessors apply the same whitespace normalization to Q, one for the user list query and
 * one for the user count query. Matching input therefore gives both forms the same search text.
 * Each works synchronously and returns a completed task.
 */
using FluentValidation;
using DrabeVex.Security;
using MediatR.Pipeline;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
namespace DrabeVex.Application.Queries.ProjectSearch;



public class GetAllUsersQueryPreProcessor: IRequestPreProcessor<GetAllUsersQuery>
{
    public Task Process(GetAllUsersQuery request, CancellationToken cancellationToken)
    {
        // For example, "a  b\n c " becomes "a b c", and a whitespace-only Q becomes an empty
        // string rather than null.
        if(request.Q != null) request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
        return Task.CompletedTask;
    }
}


public class GetAllUsersCountQueryPreProcessor: IRequestPreProcessor<GetAllUsersCountQuery>
{
    public Task Process(GetAllUsersCountQuery request, CancellationToken cancellationToken)
    {
        if(request.Q != null) request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
        return Task.CompletedTask;
    }
}
