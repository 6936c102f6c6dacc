/*
 * Handles RefreshProjectIndexNotify by first sending RefreshProjectStackHoldersCommand for the
 * project and awaiting it, then publishing RefreshProjectIndexEvent with the same id on the event
 * bus.
 */
using System;
using DrabeVex.Application.Commands;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using DrabeVex.Events;
using DrabeVex.Infrastructure;
using MediatR;

namespace DrabeVex.Application.Notifications.RefreshProjectSearchIndex.Handlers;

public class PublishMessageToSearchHandler :
    INotificationHandler<RefreshProjectIndexNotify>
{
    readonly IEventBus _bus;
    private readonly ISender _sender;

    public PublishMessageToSearchHandler(ISender sender,IEventBus bus)
    {
        _bus = bus;
        _sender = sender;
    }

    public async Task Handle(RefreshProjectIndexNotify notification,
        CancellationToken cancellationToken)
    {
        // Awaited first, so the stakeholder refresh finishes, or throws and stops the publish,
        // before the index event goes out.
        await _sender.Send(new RefreshProjectStackHoldersCommand(notification.ProjectId));
        await _bus.PublishAsync(new RefreshProjectIndexEvent { ProjectId = notification.ProjectId }, cancellationToken);
    }
}
