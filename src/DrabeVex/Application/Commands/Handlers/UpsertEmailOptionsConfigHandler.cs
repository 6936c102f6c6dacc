/*
 * Saves the mail options as JSON in the config row keyed by the EmailSettings key, matched on both
 * key and type, so each call replaces the previous content.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertEmailOptionsConfigHandler : IRequestHandler<UpsertEmailOptionsConfigCommand>
{
    private readonly ISender _sender;

    public UpsertEmailOptionsConfigHandler(ISender sender)
    {
        _sender = sender;
    }

    public async Task Handle(UpsertEmailOptionsConfigCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new UpsertConfigInfoCommand
        {
            Key = ConfigType.EmailSettings.GetKey(), Type = ConfigType.EmailSettings, Content = request.Options.ToJson(),
            Remark = "邮箱配置",
        }, cancellationToken);
    }
}
