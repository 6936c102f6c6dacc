/*
 * Copies FeiShu's department tree and its members into the system's users. A sync run starts at
 * department "0", fetches departments and then each department's users from the FeiShu service,
 * and upserts each user as a FeiShu third-party record through MediatR. When that upsert returns a
 * linked record, the system user is read back and a profile update is sent to the actor service.
 * The update takes its org fields from the current department, and the stored user's values fill
 * the fields FeiShu does not supply.
 */
using NorvoRix.Actors;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using DrabeVex.FeiShu.Services;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers;

public class SyncFeiShuUsersHandler : IRequestHandler<SyncFeiShuUsersCommand>
{
    private readonly ILogger<SyncFeiShuUsersHandler> _logger;
    private readonly ISender _sender;
    private readonly IServiceProvider _provider;
    private readonly INorvoRixActorService _actor;

    public SyncFeiShuUsersHandler(
        ISender sender,
        INorvoRixActorService actor,
        IServiceProvider provider,
        ILogger<SyncFeiShuUsersHandler> logger)
    {
        _sender = sender;
        _actor = actor;
        _logger = logger;
        _provider = provider;
    }

    /// <summary>
    /// The result is nullable, and the caller reads it only through ?. so a missing user yields
    /// null fields rather than an exception.
    /// </summary>
    private async Task<IUserInfo?> GetUserAsync(string userId)
    {
        return await _sender.Send(new GetUserInfoQuery { UserId = userId });
    }

    public async Task Handle(SyncFeiShuUsersCommand request, CancellationToken cancellationToken)
    {
        // "0" is passed as the starting department, and cascade=true asks for its sub-departments
        // too.
        await SyncOrgUsersAsync("0");
    }

    private async Task SyncOrgUsersAsync(string orgNumber)
    {
        // Resolved once per run and reused for every department and user call below.
        IFeiShuService client = _provider.GetRequiredService<IFeiShuService>();
        var orgs = await client.GetOrgInfosAsync(orgNumber, true);
        // With no departments returned, nothing is synced and no users change.
        if (orgs.Any())
        {
            foreach (var org in orgs)
            {
                _logger.LogInformation("开始同步 {org}({id}) 下用户信息", org.OrgName, org.OrgNumber);
                // A user listed under several departments is processed once per department, each
                // time with that department's number and name.
                var users = await client.GetUserInfosAsync(org.OrgNumber);
                // Departments with no members are skipped before any MediatR call.
                if (!users.Any()) continue;

                foreach (var user in users)
                {
                    _logger.LogInformation("同步三方用户信息: {@user}", user);
                    // Built without a system UserId; the returned record supplies the linked
                    // system user.
                    var thridUser = await _sender.Send(new SyncThridPartyUserCommand
                    {
                        User = new ThridPartyUser
                        {
                            Id = user.UserId,
                            Name = user.Name,
                            Email = user.Email,
                            Data = user.ToJson(),
                            FromSource = EnumHelper.GetDescription(ThridPartyUserType.FeiShu),
                        },
                        Mobile = user.Mobile.FormatPhoneNumber(11)
                    });
                    // No account: none matches, and the licence allows no new one.
                    if (thridUser == null) continue;

                    // When this returns null, Position falls back only to the FeiShu value, and
                    // Avatar, Email and Mobile are sent as null.
                    var entity = await GetUserAsync(thridUser.UserId);
                    // Sent to the actor without waiting, so the result is not known when the loop
                    // moves on.
                    _actor.Send(new SyncUserCommand
                    {
                        UserId = thridUser.UserId,
                        UserStatus = UserStatus.Normal,
                        Name = user.Name,
                        OrgNumber = org.OrgNumber,
                        OrgName = org.OrgName,
                        // 慎重同步会引起显示差异问题
                        // 因此更新逻辑为：有则覆盖
                        Position = user.Position ?? entity?.Position,
                        Avatar = entity?.Avatar,
                        Email = entity?.Email,
                        Mobile = entity?.Mobile.FormatPhoneNumber(11)
                    });
                }
            }
        }
    }
}
