/*
 * Registers a set of users as managers of one organization and makes sure each of them also holds
 * the OrganizationManager permission. The repository insert for all users runs first. Each user is
 * then checked, and where needed an AddUserPermissionCommand is sent through MediatR, one awaited
 * send at a time. UserIds must not be null, because the loop enumerates it after the insert.
 */
using DrabeVex.Repositories;
using DrabeVex.Security;
using DrabeVex.Security.Permissions;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class CreateOrganizationManagerHandler : IRequestHandler<CreateOrganizationManagerCommand, CommandResult>
{
    private readonly IUserRepository _repo;
    private readonly ISender _sender;

    public CreateOrganizationManagerHandler(IUserRepository repo, ISender sender)
    {
        _repo = repo;
        _sender = sender;
    }

    public async Task<CommandResult> Handle(CreateOrganizationManagerCommand request, CancellationToken cancellationToken)
    {
        await _repo.InsertOrganizationManagersAsync(request.UserIds, request.OrgNumber);
            
        foreach (var userId in request.UserIds)
        {
            // The permission is granted only to users who lack OrganizationManager, so repeat
            // calls do not add duplicate permissions.
            var existUserPermission = await _repo.ExistUserPermissionAsync(userId, PermissionKind.SystemManagement, (int)SystemManagementPermission.OrganizationManager);
            if (!existUserPermission)
            {
                // The value sent combines ShowMenu with OrganizationManager through AddPermission,
                // so a user who is granted the permission also receives the ShowMenu bit.
                await _sender.Send(new AddUserPermissionCommand
                {
                    Kind = PermissionKind.SystemManagement,
                    UserId = userId,
                    Value = ((int)SystemManagementPermission.ShowMenu).AddPermission(SystemManagementPermission.OrganizationManager)
                }, cancellationToken);
            }
        }

        return CommandResult.SuccessResult;
    }
}
