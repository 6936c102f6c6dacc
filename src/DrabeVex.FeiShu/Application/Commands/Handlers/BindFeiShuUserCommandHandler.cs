/*
 * Links system users to FeiShu accounts and records each link through a third-party user sync
 * command. A user-synced event, a list of user ids, and a request for all unbound users all end in
 * the same per-user routine. That routine does nothing unless FeiShu is enabled in configuration.
 * It first looks the user up on FeiShu by the system user id, and only when that finds nobody does
 * it fall back to a search by mobile or email.
 */
using Dapper.Smoothie;
using DrabeVex.Application.Queries;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Configuration;
using DrabeVex.Events;
using DrabeVex.FeiShu.Models;
using DrabeVex.FeiShu.Services;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers;

public class BindFeiShuUserCommandHandler :
 IEventConsumer<UserInfoSyncedEvent>,
 IRequestHandler<BindFeiShuUsersCommand>,
 IRequestHandler<BindAllFeiShuUsersCommand>
{
    private readonly IConfiguration _config;
    private readonly ISender _sender;
    private readonly IFeiShuService _feishu;
    private readonly IDbContext _db;
    public BindFeiShuUserCommandHandler(ISender sender,
        IFeiShuService feishu,
        IConfiguration config,
        IDbContext db)
    {
        _sender = sender;
        _config = config;
        _feishu = feishu;
        _db = db;
    }
    public async Task ConsumeAsync(UserInfoSyncedEvent message, CancellationToken cancellationToken = default)
    {
        if (!_config.IsFeiShuEnabled()) return;
        var user = message.User;
        // The mobile/email search runs only when the id lookup returns false, so each call sends
        // at most one sync command per user.
        if (!await BindFeiShuByUserId(user))
            await BindFeiShuByMobileOrEmail(user);
    }

    private async Task<bool> BindFeiShuByUserId(IUserInfo user)
    {
        // On this path the FeiShu user id becomes the link's Id, and the stored email and JSON
        // data come from the FeiShu record.
        FeiShuUserInfo feishuUser = await _feishu.GetUserInfoByUserIdAsync(user.UserId);
        if (feishuUser != null)
        {
            await _sender.Send(new SyncThridPartyUserCommand
            {
                User = new ThridPartyUser
                {
                    Id = feishuUser.UserId,
                    UserId = user.UserId,
                    Name = user.Name,
                    FromSource = EnumHelper.GetDescription(ThridPartyUserType.FeiShu),
                    Email = feishuUser.Email,
                    Data = feishuUser.ToJson()
                }
            });
            return true;
        }
        return false;
    }

    private async Task<bool> BindFeiShuByMobileOrEmail(IUserInfo user)
    {
        string feishuUserId = await _feishu.GetUserIdByMobileOrEmailAsync(user.Mobile, user.Email);
        // A null or blank id counts as no match. On a match the stored email and data come from
        // the local user, because this lookup yields only an id.
        if (feishuUserId.IsNotNullAndWhiteSpace())
        {
            await _sender.Send(new SyncThridPartyUserCommand
            {
                User = new ThridPartyUser
                {
                    Id = feishuUserId,
                    UserId = user.UserId,
                    Name = user.Name,
                    FromSource = EnumHelper.GetDescription(ThridPartyUserType.FeiShu),
                    Email = user.Email,
                    Data = user.ToJson()
                }
            });
            return true;
        }
        return false;
    }

    public async Task Handle(BindFeiShuUsersCommand request, CancellationToken cancellationToken)
    {
        // An empty id list returns before a connection is opened.
        if (request.UserIds?.Any() == false) return;
        using var conn = _db.GetConnection();
        // All given ids are matched in one query through ANY. The users are then bound one at a
        // time, each awaited in turn.
        var users = await conn.Where<UserInfo>("user_id = ANY(@UserIds)", new { UserIds = request.UserIds }).QueryAsync();
        foreach (var user in users)
        {
            await ConsumeAsync(new UserInfoSyncedEvent { User = user }, cancellationToken);
        }
    }

    public async Task Handle(BindAllFeiShuUsersCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // Selects normal-status users with no thrid_party_user row for any source. Users whose
        // FeiShu lookup fails stay unlinked and are picked up again on the next call.
        var users = await conn.Where<UserInfo>(ui => ui.UserStatus == UserStatus.Normal)
            .And("not exists(select id from thrid_party_user tpu where tpu.user_id=vw_user_info.user_id)")
            .QueryAsync();
        foreach (var user in users)
        {
            await ConsumeAsync(new UserInfoSyncedEvent { User = user }, cancellationToken);
        }
    }
}
