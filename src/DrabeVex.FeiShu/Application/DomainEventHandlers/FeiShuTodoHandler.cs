/*
 * Filters to-do send and removal events down to users bound to FeiShu and passes those events on
 * through the actor service. An event is dropped when FeiShu is disabled in configuration or when
 * the user has no FeiShu binding. Otherwise a send event becomes a SendMessageCommand and a
 * removal event becomes an UpdateMessageCommand. The SendFeiShuTodoCommand and
 * RemoveFeiShuTodoCommand handlers unwrap their event and run the same checks.
 */
using EasyNetQ.AutoSubscribe;
using NorvoRix.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Events;
using Flurl;
using MediatR;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;

namespace DrabeVex.Application.DomainEventHandlers;

/// <summary>
/// 处理飞书待办(待阅)推送 
/// 1,发送飞书待办 
/// 2,移除飞书待办(待阅)
/// 发送飞书待办通知
/// 移除飞书待办通知
/// note:
/// 待办 是 用户 流程任务 需要处理的业务
/// 待阅 是 用户 关注的业务信息，不要求处理
/// 已办 是 用户 已处理的业务
/// 此文件中的 oa 为 发送待办（待阅） 或 消除待办（待阅） 的通知
/// </summary>
public class FeiShuTodoHandler :
    IEventConsumer<SendOAEvent>,
    IEventConsumer<RemoveOAEvent>,
    IRequestHandler<SendFeiShuTodoCommand>,
    IRequestHandler<RemoveFeiShuTodoCommand>
{
    private readonly ISender _sender;
    private readonly INorvoRixActorService _actor;
    private readonly IConfiguration _config;
    private readonly string FEISHU = EnumHelper.GetDescription(ThridPartyUserType.FeiShu);
    public FeiShuTodoHandler(ISender sender, INorvoRixActorService actor, IConfiguration config)
    {
        _sender = sender;
        _config = config;
        _actor = actor;
    }

    /// 发送待办
    public async Task ConsumeAsync(SendOAEvent message, CancellationToken cancellationToken = default)
    {
        if (!_config.IsFeiShuEnabled()) return;
        var feishuUser = await GetUserAsync(message.UserId);
        if (feishuUser == null) return;
        // The command goes to the actor service rather than straight to the mediator.
        // FeiShuMessageHandler repeats the binding check when it handles this command.
        _actor.Send(new SendMessageCommand { OAEvent = message, });
    }

    /// 清除待办
    public async Task ConsumeAsync(RemoveOAEvent message, CancellationToken cancellationToken = default)
    {
        if (!_config.IsFeiShuEnabled()) return;
        var feishuUser = await GetUserAsync(message.UserId);
        if (feishuUser == null) return;
        _actor.Send(new UpdateMessageCommand { OAEvent = message, });
    }

    public async Task Handle(SendFeiShuTodoCommand request, CancellationToken cancellationToken)
    {
        await ConsumeAsync(request.Message, cancellationToken);
    }

    public async Task Handle(RemoveFeiShuTodoCommand request, CancellationToken cancellationToken)
    {
        await ConsumeAsync(request.Message, cancellationToken);
    }

    /// <summary>
    /// Null means the user has no FeiShu link, which stops both event paths.
    /// </summary>
    private async Task<ThridPartyUser?> GetUserAsync(string userId)
    {
        return await _sender.Send(new GetThridPartyUserQuery
        {
            FromSource = FEISHU,
            UserId = userId
        });
    }
}
