/*
 * Handles the command that assigns managers to a project attribute: the listed user ids, attribute
 * code and type go to the repository insert together with the current user's id, and a success
 * result is returned once it completes.
 */
using DrabeVex.Repositories;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class AddProjectAttributeManagerHandler : IRequestHandler<AddProjectAttributeManagerCommand, CommandResult>
{
    private readonly IProjectRepository _repo;
    private readonly Interfaces.ICurrentUserService _currentUser;

    public AddProjectAttributeManagerHandler(IProjectRepository repo, Interfaces.ICurrentUserService currentUser)
    {
        _repo = repo;
        _currentUser = currentUser;
    }

    public async Task<CommandResult> Handle(AddProjectAttributeManagerCommand request, CancellationToken cancellationToken)
    {
        await _repo.InsertProjectAttributeManagersAsync(request.UserIds, request.AttributeCode, request.AttributeType, _currentUser.UserId);
        return CommandResult.SuccessResult;
    }
}//end AddProjectAttributeManagerHandler
