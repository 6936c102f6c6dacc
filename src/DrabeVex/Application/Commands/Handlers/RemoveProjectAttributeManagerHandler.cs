/*
 * Handles removing one user as manager of a project attribute: it passes the user id, attribute
 * code and type to the repository delete and returns success once that completes.
 */
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class RemoveProjectAttributeManagerHandler : IRequestHandler<RemoveProjectAttributeManagerCommand, CommandResult>
{
    private readonly IProjectRepository _repo;

    public RemoveProjectAttributeManagerHandler(IProjectRepository repo)
    {
        _repo = repo;
    }

    public async Task<CommandResult> Handle(RemoveProjectAttributeManagerCommand request, CancellationToken cancellationToken)
    {
        await _repo.DeleteProjectAttributeManagerAsync(request.UserId, request.AttributeCode, request.AttributeType);
        return CommandResult.SuccessResult;
    }
}//end RemoveProjectAttributeManagerHandler
