/*
 * Deletes one user permission of the given kind and value through the repository and reports
 * success.
 */
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class RemoveUserPermissionHandler : IRequestHandler<RemoveUserPermissionCommand, CommandResult>
{
    private readonly IUserRepository _repo;

    public RemoveUserPermissionHandler(IUserRepository repo)
    {
        _repo = repo;
    }

    public async Task<CommandResult> Handle(RemoveUserPermissionCommand request, CancellationToken cancellationToken)
    {
        // The repository call's outcome is not inspected, so success is returned whenever the call
        // completes without throwing.
        await _repo.DeleteUserPermissionAsync(request.UserId, request.Kind, request.Value);
        return CommandResult.SuccessResult;
    }
}
