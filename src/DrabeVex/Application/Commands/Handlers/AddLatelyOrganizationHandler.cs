/*
 * Records that the current user has just used an organization. The command is mapped onto a
 * LatelyOrganization, stamped with the current time and the caller's user id, and upserted into
 * lately_organization through Dapper.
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
    public class AddLatelyOrganizationHandler : IRequestHandler<AddLatelyOrganizationCommand, CommandResult>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly ICurrentUserService _currentUserService;

        public AddLatelyOrganizationHandler(IDbContext db, IDateTime time, ICurrentUserService currentUserService)
        {
            _db = db;
            _time = time;
            _currentUserService = currentUserService;
        }

        public async Task<CommandResult> Handle(AddLatelyOrganizationCommand request, CancellationToken cancellationToken)
        {
            var data = request.FastMapTo<LatelyOrganization>();
            // The time and owner are assigned after mapping, so they replace whatever the mapping
            // copied from the request.
            data.LatestUsedOn = _time.Now;
            data.BelongTo = _currentUserService.UserId;
            using var conn = _db.GetConnection("Default");
            // The upsert keys on (org_number, belong_to), so repeating the command for the same
            // organization and user only overwrites latest_used_on instead of adding a row. ON
            // CONFLICT needs a unique constraint on that pair.
            await conn.ExecuteAsync(@"
                    INSERT INTO lately_organization (org_number, belong_to, latest_used_on) VALUES(@OrgNumber, @BelongTo, @LatestUsedOn)
                    ON CONFLICT (org_number,belong_to)
                    DO UPDATE SET latest_used_on=@LatestUsedOn
                ", data);
            return CommandResult.SuccessResult;
        }
    }
}
