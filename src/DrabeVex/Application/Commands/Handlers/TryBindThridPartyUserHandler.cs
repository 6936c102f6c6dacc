/*
 * Finds which program user a platform user belongs to. The AutoBind handler first asks
 * GetThridPartyUserQuery for an existing binding. When there is none, it falls back to the TryBind
 * handler, which looks for a program user whose user id equals the platform id or whose mobile or
 * e-mail matches.
 */
using Dapper.Smoothie;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DrabeVex.Domain;
using Dapper;
using Newtonsoft.Json;
using DrabeVex.Serialization;
using Flurl.Http;
using Polly;

namespace DrabeVex.Application.Commands.Handlers
{
    public class TryBindThridPartyUserHandler : IRequestHandler<TryBindThridPartyUserCommand, string>, IRequestHandler<AutoBindThridPartyUserCommand, UserBindResult>
    {
        private readonly DrabeVex.Database.IDbContext _db;
        private readonly ISender _sender;
        private readonly ILogger<TryBindThridPartyUserHandler> _logger;
        public TryBindThridPartyUserHandler(DrabeVex.Database.IDbContext db, ISender sender, ILogger<TryBindThridPartyUserHandler> logger)
        {
            _db = db;
            _sender = sender;
            _logger = logger;
        }

        public async Task<string> Handle(TryBindThridPartyUserCommand request, CancellationToken cancellationToken)
        {
            // Without a mobile or an e-mail no query is made, even if Id is set, and the result is
            // an empty string rather than null.
            if (request.Email.IsNullOrWhiteSpace() && request.Mobile.IsNullOrWhiteSpace())
            {
                return string.Empty;
            }


            using var conn = _db.GetConnection();

            // Conditions are joined with OR, and a blank mobile or e-mail adds no condition, so it
            // cannot match users whose field is also empty.
            var dbset = conn.Where<UserInfo>(u => u.UserId == request.Id);
            if (request.Mobile.IsNotNullAndWhiteSpace())
                dbset = dbset.Or(u => u.Mobile == request.Mobile);
            if (request.Email.IsNotNullAndWhiteSpace())
                dbset = dbset.Or(u => u.Email == request.Email);

            var targetUser = await dbset.FirstOrDefaultAsync();


            _logger.LogInformation("根据用户手机号和邮箱 {@data} 匹配用户 {@user}", request, targetUser);

            // Null when no user matches any condition.
            return targetUser?.UserId;
        }

        public async Task<UserBindResult> Handle(AutoBindThridPartyUserCommand request, CancellationToken cancellationToken)
        {
            var targetUser = await _sender.Send(new Queries.GetThridPartyUserQuery()
            {
                Id = request.Id,
                FromSource = request.FromSource
            }, cancellationToken);
            if (targetUser == null)
            {
                // Called directly on this instance rather than through the sender. The id may be
                // null or empty, and HasBind false records that no binding existed.
                var userId = await Handle(new TryBindThridPartyUserCommand()
                {
                    Id = request.Id,
                    Mobile = request.Mobile,
                    Email = request.Email
                }, cancellationToken);


                return new UserBindResult(userId, false);

            }
            else
            {
                return new UserBindResult(targetUser.UserId, true);
            }

        }
    }

}
