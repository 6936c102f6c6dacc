/*
 * MediatR runs this before GetAllOrganizationsQuery reaches its handler. It rewrites Q in place
 * and leaves a null Q untouched.
 */
namespace DrabeVex.Application.Queries.ProjectSearch;

using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Models;
using MediatR.Pipeline;

public class GetAllOrganizationsQueryPreProccesor : IRequestPreProcessor<GetAllOrganizationsQuery>
{
    public Task Process(GetAllOrganizationsQuery request, CancellationToken cancellationToken)
    {
        // Each whitespace run becomes one space and the ends are trimmed, so "  acme \t co "
        // becomes "acme co".
        if(request.Q != null) request.Q = Regex.Replace(request.Q, @"\s+", " ").Trim();
        return Task.CompletedTask;
    }
}
