/*
 * Before GetOrganizationUsersQuery is handled, this collapses each whitespace run in Q to one
 * space and trims the ends, matching the count query.
 */
using MediatR.Pipeline;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Queries.ProjectSearch;



public class GetOrganizationUsersQueryPreProcessor: IRequestPreProcessor<GetOrganizationUsersQuery>
{
    public Task Process(GetOrganizationUsersQuery request, CancellationToken cancellationToken)
    {
        if(request.Q != null) request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
        return Task.CompletedTask;
    }
}
