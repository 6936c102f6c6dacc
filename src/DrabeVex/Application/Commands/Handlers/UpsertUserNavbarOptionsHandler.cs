/*
 * Saves the current user's navbar options as JSON. The key is built from the current user's id, so
 * every user gets a separate row under the same UserNavbarOptions type.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertUserNavbarOptionsHandler : IRequestHandler<UpsertUserNavbarOptionsCommand>
{
    private readonly ISender _sender;

    public UpsertUserNavbarOptionsHandler(ISender sender)
    {
        _sender = sender;
    }

    public async Task Handle(UpsertUserNavbarOptionsCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new UpsertConfigInfoCommand
        {
            Key = ConfigType.UserNavbarOptions.GetKey(request.CurrentUserId), Type = ConfigType.UserNavbarOptions,
            Content = request.Options.ToJson(),
            Remark = "用户导航栏设置",
        }, cancellationToken);
    }
}
