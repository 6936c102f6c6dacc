/*
 * Loads one project by puid through the read-only repository and adapts it to a
 * WorkflowProjectModel with the injected Mapster mapper. A second request type carries several
 * puids for the same model.
 */
using Mapster;
using MapsterMapper;
using MediatR;

using DrabeVex.Domain;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Queries;
public class GetWorkflowProjectModelByPuidQuery : IRequest<WorkflowProjectModel>
{
    public string ProjectPuid { get; set; }
}

public class GetWorkflowProjectModelByPuidHandler : IRequestHandler<GetWorkflowProjectModelByPuidQuery, WorkflowProjectModel>
{
    private readonly IProjectReadOnlyRepository _repo;
    private readonly IMapper _mapper;
    public GetWorkflowProjectModelByPuidHandler(IProjectReadOnlyRepository repo, IMapper mapper)
    {
        _repo = repo;
        _mapper = mapper;
    }

    public async Task<WorkflowProjectModel> Handle(GetWorkflowProjectModelByPuidQuery request, CancellationToken cancellationToken)
    {
        var project = await _repo.GetProjectByPuidAsync(request.ProjectPuid);

        // The mapping is awaited as an async adaptation, so asynchronous mapping steps set up for
        // this type pair finish before the model is returned.
        return await _mapper.From(project).AdaptToTypeAsync<WorkflowProjectModel>();
    }
}

public class GetWorkflowProjectModelsByPuidQuery : IRequest<List<WorkflowProjectModel>>
{
    public string[] ProjectPuids { get; set; }
}
