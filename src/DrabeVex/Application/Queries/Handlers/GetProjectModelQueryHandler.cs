/*
 * Serves three project queries from one handler: by id, by puid, and all projects from a given
 * source. Each loads domain projects from the read-only repository and maps them to IProjectModel
 * through the injected Mapster mapper. The mapping configuration registered with that mapper
 * therefore decides the shape of the result.
 */
using MapsterMapper;
using Mapster;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetProjectModelQueryHandler : IRequestHandler<GetProjectModelQuery, IProjectModel>,
        IRequestHandler<GetProjectModelByPuidQuery, IProjectModel>,
        IRequestHandler<GetProjectModesByFromSourceQuery, IEnumerable<IProjectModel>>
    {
        readonly IProjectReadOnlyRepository _repo;
        readonly IMapper _mapper;

        public GetProjectModelQueryHandler( IProjectReadOnlyRepository repo, IMapper mapper)
        {
            _repo = repo;
            _mapper = mapper;
        }

        public async Task<IProjectModel> Handle(GetProjectModelQuery request, CancellationToken cancellationToken)
        {
            var project = await _repo.GetProjectAsync(request.Id);
            return await _mapper.From(project).AdaptToTypeAsync<IProjectModel>();
        }

        public async Task<IProjectModel> Handle(GetProjectModelByPuidQuery request, CancellationToken cancellationToken)
        {
            var project = await _repo.GetProjectByPuidAsync(request.Puid);
            return await _mapper.From(project).AdaptToTypeAsync<IProjectModel>();
        }

        public async Task<IEnumerable<IProjectModel>> Handle(GetProjectModesByFromSourceQuery request, CancellationToken cancellationToken)
        {
            var projects = await _repo.GetProjectsByFromSourceAsync(request.FromSourceCode);

            // Mapping is deferred: each project is mapped only when the returned sequence is
            // enumerated, and enumeration waits on each mapping task's Result.
            return projects.Select(async project => await _mapper.From(project).AdaptToTypeAsync<IProjectModel>()).Select(item => item.Result);
        }
    }
}
