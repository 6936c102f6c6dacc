/*
 * Refreshes a project's stakeholders through the repository, given either a numeric id or a puid.
 * The numeric id wins; a puid is first resolved to a project and its id, and an unknown puid does
 * nothing.
 */
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands;

public class RefreshProjectStackHoldersCommand : IRequest
{
    public string Puid { get; set; } = default!;

    public long Id { get; set; }

    public RefreshProjectStackHoldersCommand(long id)
    {
        Id = id;
    }

    public RefreshProjectStackHoldersCommand(string puid)
    {
        Puid = puid;
    }    
}

public class RefreshProjectStackHoldersHandler : IRequestHandler<RefreshProjectStackHoldersCommand>
{
    readonly IProjectRepository _repo;

    public RefreshProjectStackHoldersHandler(IProjectRepository repo)
    {
        _repo = repo;
    }

    public async Task Handle(RefreshProjectStackHoldersCommand request, CancellationToken cancellationToken)
    {
        // An id of 0 or below counts as unset, so the puid path runs; each constructor fills only
        // one of the two keys.
        if (request.Id > 0)
        {
            await _repo.UpdateProjectStakeHoldersAsync(request.Id);
            return;
        }

        var p = await _repo.GetProjectByPuidAsync(request.Puid);
        if(p is not null && p.Puid.IsNotNullAndWhiteSpace())
        {
            await _repo.UpdateProjectStakeHoldersAsync(p.Id);
        }
    }
}
