/*
 * Saves the schedule day count and default role as a JSON ScheduleOptions under the ScheduleConfig
 * key. The shared config upsert matches on key and type, so each call replaces the previous
 * content.
 */
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertScheduleConfigHandler : IRequestHandler<UpsertScheduleConfigCommand>
{
    private readonly ISender _sender;

    public UpsertScheduleConfigHandler(ISender sender)
    {
        _sender = sender;
    }

    public async Task Handle(UpsertScheduleConfigCommand request, CancellationToken cancellationToken)
    {
        var opt = new ScheduleOptions
        {
            Days = request.Days,
            DefaultRole = request.DefaultRole,
        };
        
        await _sender.Send(new UpsertConfigInfoCommand
        {
            Key = ConfigType.ScheduleConfig.GetKey(), Type = ConfigType.ScheduleConfig, Content = opt.ToJson(),
            Remark = "过程调度设置",
        }, cancellationToken);
    }
}
