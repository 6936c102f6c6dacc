/*
 * Removes one user's manager link to one organization and, when that was the user's last such
 * link, revokes the OrganizationManager system-management permission through a sent command. The
 * link is deleted before the existence check so that the check sees only the links that remain.
 */
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Security;
using DrabeVex.Security.Permissions;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class DeleteOrganizationManagerHandler : IRequestHandler<DeleteOrganizationManagerCommand, CommandResult>
{
    private readonly IDbContext _db;
    private readonly ISender _sender;

    public DeleteOrganizationManagerHandler(IDbContext db, ISender sender)
    {
        _db = db;
        _sender = sender;
    }

    /// <summary>
    /// Removes one org-manager link; the OrganizationManager permission is dropped only when the
    /// user manages no other organization.
    /// </summary>
    public async Task<CommandResult> Handle(DeleteOrganizationManagerCommand request, CancellationToken cancellationToken)
    {
        using (var conn = _db.GetConnection())
        {
            await conn.Where<OrganizationManager>(w => w.UserId == request.UserId && w.OrgNumber == request.OrgNumber).DeleteAsync();

            // This check runs after the delete, so a user linked to orgs A and B who loses A still
            // has B, and nothing is revoked.
            var existOrgManager = await conn.Where<OrganizationManager>(w => w.UserId == request.UserId).ExistsAsync();
            if (!existOrgManager)
            {
                await _sender.Send(new RemoveUserPermissionCommand
                {
                    Kind = PermissionKind.SystemManagement,
                    UserId = request.UserId,
                    Value = (int)SystemManagementPermission.OrganizationManager
                }, cancellationToken);
                
                // 检查是否有其他权限使用了 1
                var existPermission = await conn.Where<UserPermission>(w =>
                    w.UserId == request.UserId && w.Kind == PermissionKind.SystemManagement && w.Value == (int)SystemManagementPermission.ShowMenu).ExistsAsync();
                // Only a row whose value equals ShowMenu alone matches this check, and then every
                // SystemManagement permission row of the user is deleted.
                if (existPermission)
                {
                    await conn.Where<UserPermission>(w =>
                        w.UserId == request.UserId && w.Kind == PermissionKind.SystemManagement).DeleteAsync();
                }
            }

            return CommandResult.SuccessResult;
        }
    }
}
