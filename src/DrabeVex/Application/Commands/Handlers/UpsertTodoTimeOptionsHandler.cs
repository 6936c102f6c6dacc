using System.Threading;
using System.Threading.Tasks;
using FluentScheduler;
using DrabeVex.Domain;
using DrabeVex.Jobs;
using MediatR;

namespace DrabeVex.Application.Commands.Handlers;

public class UpsertTodoTimeOptionsHandler : IRequestHandler<UpsertTodoTimeOptionsCommand>
{
    private readonly ISender _sender;

    public UpsertTodoTimeOptionsHandler(ISender sender)
    {
        _sender = sender;
    }

    public async Task Handle(UpsertTodoTimeOptionsCommand request, CancellationToken cancellationToken)
    {
        await _sender.Send(new UpsertConfigInfoCommand
        {
            Key = ConfigType.TodoTimeSettings.GetKey(), Type = ConfigType.TodoTimeSettings,
            Content = request.Options.ToJson(),
            Remark = "系统待办发送时间调整",
        }, cancellationToken);
        // The checker is refreshed after the new times are saved, so it reads them.
        TodoTimeChecker.Refresh(_sender);
        // 刷新待办计划任务
        JobManager.RemoveJob("Refresh3DaysTodosJob");
        JobManager.AddJob<Refresh3DaysTodosJob>(s =>
        {
            s.ToRunEvery(1).Days().At(request.Options.Hours, request.Options.Minutes);
        });
    }
}
