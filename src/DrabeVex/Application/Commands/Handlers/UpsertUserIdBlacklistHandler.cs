/*
 * Stores the blacklisted user ids as one JSON list in the UserIdBlackList config row, so each call
 * replaces the whole list rather than adding to it.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertUserIdBlacklistHandler : IRequestHandler<UpsertUserIdBlacklistCommand>
{
    private readonly ISender _sender;

    public UpsertUserIdBlacklistHandler(ISender sender)
    {
        _sender = sender;
    }

    public async Task Handle(UpsertUserIdBlacklistCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new UpsertConfigInfoCommand
        {
            Key = ConfigType.UserIdBlackList.GetKey(), Type = ConfigType.UserIdBlackList,
            Content = request.UserIds.ToJson(),
            Remark = "系统用户账号黑名单",
        }, cancellationToken);
    }
}
