/*
 * For each organization the chat service client returns, the handler fetches that organization's
 * users and records each one as a third-party user through a MediatR command. For each record that
 * links to a local account, it then sends a SyncUserCommand to the actor service. Local identity
 * data fills avatar, email and mobile, and also fills position when the remote user has none. The
 * client is resolved from the service provider on every run rather than injected. Handle and
 * ConsumeAsync run the same steps, but only Handle sits behind an interface the class implements.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorvoRix.Actors;
using DrabeVex.Domain;
using DrabeVex.Events;
using DrabeVex.WeWork.Services;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands.Handlers
{
    /// <summary>
    /// Imports chat service departments and users, on an explicit SyncWeWorkUsersCommand. The
    /// UserInfoSyncedEvent consumer is not hooked up: each user the import syncs raises that event
    /// again, so it would start the import over without end.
    /// </summary>
    public class SyncWeWorkUsersHandler : IRequestHandler<SyncWeWorkUsersCommand>
    {
        private readonly ILogger<SyncWeWorkUsersHandler> _logger;
        private readonly ISender _sender;
        private readonly IIdentityService _identityService;
        private readonly INorvoRixActorService _actor;
        /// <summary>
        /// Used to resolve IWeWorkService at the start of each run, so each run gets whatever
        /// instance the container hands out then.
        /// </summary>
        private readonly IServiceProvider _provider;
        private readonly IConfiguration _config;
        public SyncWeWorkUsersHandler(ISender sender,
            INorvoRixActorService actor,
            IIdentityService identityService,
            IServiceProvider provider,
            IConfiguration config,
            ILogger<SyncWeWorkUsersHandler> logger)
        {
            _sender = sender;
            _identityService = identityService;
            _actor = actor;
            _logger = logger;
            _config = config;
            _provider = provider;
        }
        /// <summary>
        /// This method never reads the event's contents: any UserInfoSyncedEvent re-imports every
        /// organization and every user.
        /// </summary>
        public async Task ConsumeAsync(UserInfoSyncedEvent message, CancellationToken cancellationToken = new CancellationToken())
        {
            var client = _provider.GetRequiredService<IWeWorkService>();

            var orgs = await client.GetOrgInfosAsync();

            // An empty organization list ends the run with nothing sent.
            if (orgs.Any())
            {
                foreach (var org in orgs)
                {
                    _logger.LogInformation("开始同步 {org}({id}) 下用户信息", org.OrgName, org.OrgNumber);
                    // A non-numeric or out-of-range OrgNumber throws here, and with no catch in
                    // this method, the organizations after it are not processed.
                    var users = await client.GetUserInfosAsync(long.Parse(org.OrgNumber));

                    if (users.Any())
                    {
                        foreach (var user in users)
                        {
                            _logger.LogInformation("同步三方用户信息: {@user}", user);

                            // The third-party record carries the remote id, name and email, the
                            // full remote user as JSON, and the source tag. The returned value's
                            // UserId is the local account key used below.
                            var thridUser = await _sender.Send(new SyncThridPartyUserCommand
                            {
                                User = new ThridPartyUser
                                {
                                    Id = user.UserId,
                                    Name = user.Name,
                                    Email = user.Email,
                                    Data = user.ToJson(),
                                    FromSource = ThridPartyUserType.WeWork.GetDescription()
                                }
                            }, cancellationToken);
                            // No account: none matches, and the licence allows no new one.
                            if (thridUser == null) continue;

                            // This may be null when no local profile is found. The ?. accesses
                            // below then leave Position, Avatar, Email and Mobile null, unless the
                            // remote user supplies a position.
                            var entity = await _identityService.GetUserAsync(thridUser.UserId);

                            // Send is called without await, so the loop moves to the next user as
                            // soon as Send returns. Avatar, Email and Mobile always come from the
                            // local account, so the remote email only reaches the third-party
                            // record.
                            _actor.Send(new SyncUserCommand
                            {
                                UserId = thridUser.UserId,
                                UserStatus = UserStatus.Normal,
                                Name = user.Name,
                                OrgNumber = user.OrgNumber,
                                OrgName = org.OrgName,
                                Position = user.Position ?? entity?.Position,
                                Avatar = entity?.Avatar,
                                Email = entity?.Email,
                                Mobile = entity?.Mobile
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the entry point for SyncWeWorkUsersCommand. It runs one full pass over all
        /// organizations, each in the order the client returns them.
        /// </summary>
        public async Task Handle(SyncWeWorkUsersCommand request, CancellationToken cancellationToken)
        {
            var client = _provider.GetRequiredService<IWeWorkService>();

            var orgs = await client.GetOrgInfosAsync();

            if (orgs.Any())
            {
                foreach (var org in orgs)
                {
                    _logger.LogInformation("开始同步 {org}({id}) 下用户信息", org.OrgName, org.OrgNumber);
                    // The organization number is parsed to long for the user query, so, for
                    // example, "1001" becomes 1001 and "A1" throws.
                    var users = await client.GetUserInfosAsync(long.Parse(org.OrgNumber));

                    if (users.Any())
                    {
                        foreach (var user in users)
                        {
                            _logger.LogInformation("同步三方用户信息: {@user}", user);

                            // The command is awaited before the local lookup, because the account
                            // it links or creates decides the UserId used for both the lookup and
                            // the actor message.
                            var thridUser = await _sender.Send(new SyncThridPartyUserCommand
                            {
                                User = new ThridPartyUser
                                {
                                    Id = user.UserId,
                                    Name = user.Name,
                                    Email = user.Email,
                                    Data = user.ToJson(),
                                    FromSource = ThridPartyUserType.WeWork.GetDescription()
                                }
                            }, cancellationToken);
                            // No account: none matches, and the licence allows no new one.
                            if (thridUser == null) continue;

                            // A null result still produces a SyncUserCommand; only the fields
                            // copied from this account stay empty.
                            var entity = await _identityService.GetUserAsync(thridUser.UserId);

                            // Every imported user is set to Normal, even one disabled locally
                            // before.
                            _actor.Send(new SyncUserCommand
                            {
                                UserId = thridUser.UserId,
                                UserStatus = UserStatus.Normal,
                                Name = user.Name,
                                OrgNumber = user.OrgNumber,
                                OrgName = org.OrgName,
                                Position = user.Position ?? entity?.Position,
                                Avatar = entity?.Avatar,
                                Email = entity?.Email,
                                Mobile = entity?.Mobile
                            });
                        }
                    }
                }
            }
        }
    }
}
