/*
 * Creates the first administrator by sending three commands in order: an org upsert, a user upsert
 * in that org, and an admin role grant. It then sets the global SystemSetup.IsAdminConfiged flag.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class SetupAdminAccountHandler : IRequestHandler<SetupAdminAccountCommand>
{
    private readonly ISender _sender;

    public SetupAdminAccountHandler(ISender sender)
    {
        _sender = sender;
    }
    public async Task Handle(SetupAdminAccountCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new UpsertOrgCommand
        {
            OrgNumber = request.OrgNumber,
            OrgName = request.OrgName,
            OrgStatus = OrgStatus.Normal,
        }, cancellationToken);
        // The user is recorded as created by itself, since its own id is passed as the current
        // user.
        await _sender.Send(new UpsertUserCommand
        {
            UserId = request.UserId,
            Name = request.UserName,
            OrgNumber = request.OrgNumber,
            OrgName = request.OrgName,
            UserStatus = UserStatus.Normal,
            Password = request.Password,
            Email = request.Email,
            Mobile = request.Mobile,
            CurrentUserId = request.UserId,
        }, cancellationToken);
        await _sender.Send(new AddUserRoleCommand()
        {
            UserId = request.UserId,
            Role = "admin",
            CurrentUserId = "drabevex"
        }, cancellationToken);
        // Set only after all three sends complete; an exception from any of them leaves the flag
        // unset.
        SystemSetup.IsAdminConfiged = true;
    }
}
