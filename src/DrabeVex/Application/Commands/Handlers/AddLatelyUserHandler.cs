/*
 * Upserts a row in lately_user linking another user to the calling user. The command is mapped to
 * a LatelyUser, given the current time and the caller's id as BelongTo, and written in one
 * statement.
 */
using Dapper;
using MediatR;
using DrabeVex.Domain;
using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Application.Mappings;

namespace DrabeVex.Application.Commands.Handlers
{
    public class AddLatelyUserHandler : IRequestHandler<AddLatelyUserCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly ICurrentUserService _currentUserService;

        public AddLatelyUserHandler(IDbContext db, IDateTime time, ICurrentUserService currentUserService)
        {
            _db = db;
            _time = time;
            _currentUserService = currentUserService;
        }

        public async Task<CommandResult> Handle(AddLatelyUserCommand request, CancellationToken cancellationToken)
        {
            var data = request.FastMapTo<LatelyUser>();
            // Both values are set after mapping, so they override anything the request carried in
            // the same properties.
            data.LatestUsedOn = _time.Now;
            data.BelongTo = _currentUserService.UserId;
            // A conflict on (user_id, belong_to) refreshes only latest_used_on, so each caller
            // keeps at most one row per user.
            await _db.GetConnection("Default").ExecuteAsync(@"
                    INSERT INTO lately_user (user_id, belong_to, latest_used_on) VALUES(@UserId, @BelongTo, @LatestUsedOn)
                    ON CONFLICT (user_id,belong_to)
                    DO UPDATE SET latest_used_on=@LatestUsedOn
                ", data);
            return CommandResult.SuccessResult;
        }
    }
}
