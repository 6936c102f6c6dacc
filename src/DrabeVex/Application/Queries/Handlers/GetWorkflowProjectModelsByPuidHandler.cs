/*
 * Maps each requested project PUID to a WorkflowProjectModel. Projects are fetched one at a time
 * from the read-only repository and adapted with Mapster. A PUID with no project is skipped, so
 * the result keeps input order but can be shorter than the input.
 */
using Mapster;
using MapsterMapper;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers;

public class GetWorkflowProjectModelsByPuidHandler(IProjectReadOnlyRepository repo, IMapper mapper):IRequestHandler<GetWorkflowProjectModelsByPuidQuery, List<WorkflowProjectModel>>
{
    public async Task<List<WorkflowProjectModel>> Handle(GetWorkflowProjectModelsByPuidQuery request, CancellationToken cancellationToken)
    {
        if (request.ProjectPuids?.Any() == true)
        {
            var result = new List<WorkflowProjectModel>();
            foreach (string puid in request.ProjectPuids)
            {
                var p = await repo.GetProjectByPuidAsync(puid);
                if (p is not null)
                {
                    var r = await mapper.From(p).AdaptToTypeAsync<WorkflowProjectModel>();
                    result.Add(r);
                }
            }
           
            return result;
        }
        // A null or empty PUID list yields an empty list rather than null.
        return Enumerable.Empty<WorkflowProjectModel>().ToList();
    }
}
