/*
 * On an IdmRefreshEvent of type User, sends RefreshUsersDictCommand through MediatR and logs the
 * outcome. Other refresh types are ignored. The same command also runs before the full project
 * index rebuild in RefreshAllProjectIndexHandler.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using DrabeVex.Events;
using Microsoft.Extensions.Options;
using DrabeVex.Application.Commands;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 监听刷新组织用户类型事件
/// </summary>
public class RefreshUsersDictHandler : IEventConsumer<IdmRefreshEvent>
{
    private readonly ILogger<RefreshUsersDictHandler> _logger;
    private readonly ISender _sender;

    public RefreshUsersDictHandler(
        ILogger<RefreshUsersDictHandler> logger,
        ISender sender)
    {
        _logger = logger;
        _sender = sender;
    }
    public async Task ConsumeAsync(IdmRefreshEvent message, CancellationToken cancellationToken = default)
    {
        if (message.RefreshType == IdmRefreshType.User)
        {
            _logger.LogInformation("刷新用户名字典 ...");

            var result = await _sender.Send(new RefreshUsersDictCommand(), cancellationToken);
            // A failed result is only logged with its first error's message, and no exception is
            // thrown for it here.
            if (result.Success)
            {
                _logger.LogInformation("刷新用户名字典,成功! ");
            }
            else
            {
                _logger.LogError("刷新用户名字典,失败,原因: {reason}", result.Errors[0].Message);
            }
        }
    }
}
